using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A table of a designer query to save.
    /// </summary>
    public class DataListTable
    {
        public long DataListTableId { get; set; }
        public long DataListId { get; set; }
        public long DocTypeId { get; set; }
        public string AliasName { get; set; }
    }
}
