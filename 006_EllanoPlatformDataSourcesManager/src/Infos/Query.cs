using System.Dynamic;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A built query: its SQL text and the columns and rows it returned.
    /// </summary>
    public class Query
    {
        public string QueryString { get; set; }
        public ExpandoObject QueryData { get; set; }
    }
}
