using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A group of conditions of a designer query and how it joins the next group (and/or), read from ellanodatasources_datalistconditiongroups_view.
    /// </summary>
    public class DataListConditionGroup : BaseInfo, IInfo
    {
        #region Properties
        public long DataListConditionGroupId { get; set; }
        public long DataListId { get; set; }
        public string LogicalOperatorType { get; set; }
        public long GroupId { get; set; }
        public List<DataListCondition> Conditions { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistconditiongroups_view";
            }
        }
        public enum Property
        {
            DataListId
        }
    }
}
