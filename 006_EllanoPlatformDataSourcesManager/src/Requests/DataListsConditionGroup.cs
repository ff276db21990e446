using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A condition group of a designer query to save, with its conditions.
    /// </summary>
    public class DataListsConditionGroup
    {
        public long DataListConditionGroupId { get; set; }
        public string LogicalOperatorType { get; set; }
        public long GroupId { get; set; }
        public long DataListId { get; set; }
        public List<Infos.DataListCondition> Conditions { get; set; }
    }
}
