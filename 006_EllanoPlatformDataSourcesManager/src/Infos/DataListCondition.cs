/*
 * Read model for one designer-query condition, taken from a view. It holds the doc property
 * tested, the value compared with, and the group it belongs to.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A condition of a designer query: a doc property compared with a value, read from ellanodatasources_datalistconditions_view.
    /// </summary>
    public class DataListCondition : BaseInfo, IInfo
    {
        #region Properties
        public long DataListConditionId { get; set; }
        public long DataListId { get; set; }
        public long DataListConditionGroupId { get; set; }
        public long DocPropertyId { get; set; }
        /// <summary>
        /// ConditionType and RelationalOperatorType are strings here, although
        /// DataListConditionsEntity stores them as int codes.
        /// </summary>
        public string ConditionType { get; set; }
        public string ConditionValue { get; set; }
        public string RelationalOperatorType { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistconditions_view";
            }
        }
        /// <summary>
        /// DataListConditionGroupId is its only member, so conditions are named by the group they
        /// belong to.
        /// </summary>
        public enum Property
        {
            DataListConditionGroupId
        }
    }
}
