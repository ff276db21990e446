/*
 * Carries one data list and its columns for export and import as settable properties with no
 * logic. The list's data can be described in several ways side by side: QueryString with an int
 * QueryType, StoredProcedureName with IsStoredProcedure, and FlatTableName with IsFlatTable.
 * Nothing here checks that these agree. StartingDate and NextRunDate are nullable, and tenure is
 * held both as the TenureType string and as TenureTypeId.
 */
using System;
using System.Collections.Generic;
using Ellano.Platform.Keys;

namespace Ellano.Platform.DataSources.Providers
{
    /// <summary>
    /// A data list as it is exported and imported, with its columns.
    /// </summary>
    public class DataList
    {
        public UniqueKey UniqueId { get; set; }
        public string DataListName { get; set; }
        public int DataListType { get; set; }
        public long DataSourceId { get; set; }
        public string QueryString { get; set; }
        public int QueryType { get; set; }
        public string SearchColumns { get; set; }
        public string ContactColumns { get; set; }
        public string Parameters { get; set; }
        public DateTime? StartingDate { get; set; }
        public string TenureType { get; set; }
        public int TenureTypeId { get; set; }
        public long TenureValue { get; set; }
        public DateTime? NextRunDate { get; set; }
        public string StoredProcedureName { get; set; }
        public string FlatTableName { get; set; }
        public bool IsFlatTable { get; set; }
        public string Scheduler { get; set; }
        public string OnEvent { get; set; }
        public string SortBy { get; set; }
        public bool IsStoredProcedure { get; set; }
        public string ProviderClass { get; set; }
        public List<Requests.DataListColumn> DataListColumns { get; set; }
    }
}
