/*
 * Maps one condition group of a data list: its data list id, its group id, and the logical
 * operator type as an int code. The table name is fixed by the get-only [TableName] property.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datalistconditiongroups.
    /// </summary>
    public class DataListConditionGroupEntity : BaseEntity
    {
        public long DataListId { get; set; }
        public long GroupId { get; set; }
        public int LogicalOperatorType { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistconditiongroups";
            }
        }
    }
}
