/*
 * Maps one condition of a data list: the doc property it tests, the group it belongs to, and the
 * value it compares with.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datalistconditions.
    /// </summary>
    public class DataListConditionsEntity : BaseEntity
    {
        public long DataListId { get; set; }
        public long DocPropertyId { get; set; }
        public long DataListConditionGroupId { get; set; }
        /// <summary>
        /// ConditionType and RelationalOperatorType are int codes here, but strings in the
        /// DataListCondition info that is read from the view.
        /// </summary>
        public int ConditionType { get; set; }
        public string ConditionValue { get; set; }
        public int RelationalOperatorType { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistconditions";
            }
        }
    }
}
