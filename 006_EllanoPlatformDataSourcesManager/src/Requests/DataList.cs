/*
 * Holds a data list as a caller sends it to be saved: plain settable properties with no validation
 * of their own, unlike DataApi, which checks its fields in Validate.
 */
using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A data list to save: its query, its columns and, for a designer query (QueryTypeId 1), the designer's tables, columns, joins and condition groups in QueryRequest.
    /// </summary>
    public class DataList
    {
        public long DataListId { get; set; }
        public string UniqueId { get; set; }
        public string DataListName { get; set; }
        public int DataListTypeId { get; set; }
        public long DataSourceId { get; set; }
        public string QueryString { get; set; }
        public int QueryTypeId { get; set; }
        public string SearchColumns { get; set; }
        public string ContactColumns { get; set; }
        public string Parameters { get; set; }
        public string SortBy { get; set; }
        public bool IsStoredProcedure { get; set; }
        public string ProviderClass { get; set; }
        /// <summary>
        /// StartingDate and NextRunDate are nullable, so a list sent without them carries null
        /// rather than DateTime.MinValue.
        /// </summary>
        public DateTime? StartingDate { get; set; }
        public string TenureType { get; set; }
        public int TenureTypeId { get; set; }
        public int TenureValue { get; set; }
        public string StoredProcedureName { get; set; }
        public DateTime? NextRunDate { get; set; }
        public string Scheduler { get; set; }
        public string FlatTableName { get; set; }
        public bool IsFlatTable { get; set; }
        public List<DataListColumn> DataListColumns { get; set; }
        /// <summary>
        /// Query resolves to Requests.Query in this namespace, not Infos.Query, so QueryRequest
        /// holds the designer's lists rather than SQL text and rows.
        /// </summary>
        public Query QueryRequest { get; set; }
    }
}
