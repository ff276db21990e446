using System.Collections.Generic;
using Ellano.Data;

namespace Ellano.Platform.Analytics.Requests
{
    /// <summary>
    /// Which report to run, with an extra filter.
    /// </summary>
    public class ReportViewer
    {
        public long ReportId { get; set; }
        public string StaticFilter { get; set; }
        /// <summary>
        /// The values of the static filter's parameters.
        /// </summary>
        public List<Parameter> Parameters { get; set; }
    }
}
