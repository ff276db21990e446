/*
 * Read model for one data list column, taken from a view. Next to the ids and names kept in
 * DataListColumnEntity, it carries the doc type's table name and the doc property's name, so a
 * reader need not resolve the ids.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A column of a data list, with the designer property it comes from (DocTypeTableName, DocPropertyName), read from ellanodatasources_datalistcolumns_view.
    /// </summary>
    public class DataListColumn : BaseInfo, IInfo
    {
        #region Properties
        public long DataListColumnId { get; set; }
        public long DataListId { get; set; }
        public string ColumnName { get; set; }
        public string AliasName { get; set; }
        public int DataTypeId { get; set; }
        public long DocPropertyId { get; set; }
        public long DocTypeId { get; set; }
        /// <summary>
        /// DocTypeTableName and DocPropertyName are not in DataListColumnEntity and exist only on
        /// this view-backed read model.
        /// </summary>
        public string DocTypeTableName { get; set; }
        public string DocPropertyName { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalistcolumns_view";
            }
        }
        /// <summary>
        /// It names DataListId and ColumnName, the two values a column of one list is looked up by.
        /// </summary>
        public enum Property
        {
            DataListId,
            ColumnName
        }
    }
}
