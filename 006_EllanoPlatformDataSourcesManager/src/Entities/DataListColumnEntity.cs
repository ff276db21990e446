/*
 * Maps one column of a data list: the doc type and doc property it comes from, its column and
 * alias names, and an int data type id.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datalistcolumns.
    /// </summary>
    public class DataListColumnEntity : BaseEntity
    {
        public long DataListId { get; set; }
        public long DocPropertyId { get; set; }
        public long DocTypeId { get; set; }
        public string ColumnName { get; set; }
        /// <summary>
        /// The DataListColumn info reads the same data from a view that adds the doc table and
        /// property names, which this row stores only as ids.
        /// </summary>
        public string AliasName { get; set; }
        public int DataTypeId { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistcolumns";
            }
        }
    }
}
