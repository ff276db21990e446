/*
 * Maps one data list row: its name and type ids, its query text and sort order, its
 * stored-procedure and provider-class settings, its flat table, and its run schedule given by a
 * starting date, a next run date and a tenure. The table name is fixed by the get-only [TableName]
 * property.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datalists.
    /// </summary>
    public class DataListEntity : BaseEntity
    {
        public string UniqueId { get; set; }
        public string DataListName { get; set; }
        public int DataListTypeId { get; set; }
        public int QueryTypeId { get; set; }
        public string SearchColumns { get; set; }
        public string ContactColumns { get; set; }
        public string Parameters { get; set; }
        public string QueryString { get; set; }
        public string SortBy { get; set; }
        public bool IsStoredProcedure { get; set; }
        public string ProviderClass { get; set; }
        /// <summary>
        /// NextRunDate and StartingDate are nullable here. The DataList info keeps StartingDate
        /// nullable but not NextRunDate.
        /// </summary>
        public DateTime? NextRunDate { get; set; }
        public DateTime? StartingDate { get; set; }
        public long DataSourceId { get; set; }
        /// <summary>
        /// ColumnString and ReplaceQueryString are the two strings that
        /// IDataListManager.UpdateDatalistString takes for one data list.
        /// </summary>
        public string ColumnString { get; set; }
        public string ReplaceQueryString { get; set; }
        public int TenureTypeId { get; set; }
        public int TenureValue { get; set; }
        public string TenureType { get; set; }
        public string FlatTableName { get; set; }
        public bool IsFlatTable { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalists";
            }
        }
    }
}
