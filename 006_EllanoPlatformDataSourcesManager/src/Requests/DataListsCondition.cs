using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A condition of a designer query to save; the condition and operator types are the enum values.
    /// </summary>
    public class DataListsCondition
    {
        public long DataListConditionId { get; set; }
        public long DataListId { get; set; }
        public long DocPropertyId { get; set; }
        public long DataListConditionGroupId { get; set; }
        public int ConditionType { get; set; }
        public string ConditionValue { get; set; }
        public int RelationalOperatorType { get; set; }
    }
}
