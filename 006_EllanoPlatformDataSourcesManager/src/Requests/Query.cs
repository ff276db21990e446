using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A designer query to build: its columns (doc properties), tables, joins and condition groups.
    /// </summary>
    public class Query
    {
        public List<Infos.DataListColumn> DocProperties { get; set; }
        public List<Infos.DataListTable> DocTables { get; set; }
        public List<long> DocTypeIds { get; set; }
        public List<Infos.DataListConditionGroup> ConditionGroups { get; set; }
        public List<Infos.DataListJoin> DataListJoins { get; set; }
    }
}
