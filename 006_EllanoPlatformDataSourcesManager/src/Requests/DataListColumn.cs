using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A column of a data list to save.
    /// </summary>
    public class DataListColumn
    {
        public long DataListColumnId { get; set; }
        public long DataListId { get; set; }
        public string ColumnName { get; set; }
        public string AliasName { get; set; }
        public int DataTypeId { get; set; }
        public long DocPropertyId { get; set; }
        public long DocTypeId { get; set; }
    }
}
