/*
 * Read model for a data list: its names and type ids, its query text and query type, search and
 * contact columns, parameters, flat-table settings, schedule and sort order. It shares its table
 * with DataListEntity but not all of its fields, so moving data between the two cannot map every
 * property by name.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A data list: its query (as SQL text or built by the designer), its flat table and schedule, read from ellanodatasources_datalists.
    /// </summary>
    public class DataList : BaseInfo, IInfo
    {
        #region Properties
        public long DataListId { get; set; }
        public string DataListName { get; set; }
        public int DataListTypeId { get; set; }
        public string UniqueId { get; set; }
        public long DataSourceId { get; set; }
        public string QueryString { get; set; }
        public int QueryTypeId { get; set; }
        public string SearchColumns { get; set; }
        public string ContactColumns { get; set; }
        public string Parameters { get; set; }
        public DateTime? StartingDate { get; set; }
        public string TenureType { get; set; }
        public int TenureTypeId { get; set; }
        public int TenureValue { get; set; }
        /// <summary>
        /// Unlike DataListEntity.NextRunDate, this is not nullable, so on a new instance it starts
        /// at DateTime.MinValue rather than null.
        /// </summary>
        public DateTime NextRunDate { get; set; }
        public string StoredProcedureName { get; set; }
        public string FlatTableName { get; set; }
        public bool IsFlatTable { get; set; }
        /// <summary>
        /// Scheduler, OnEvent and StoredProcedureName have no same-named property in
        /// DataListEntity.
        /// </summary>
        public string Scheduler { get; set; }
        public string OnEvent { get; set; }
        public string SortBy { get; set; }
        public bool IsStoredProcedure { get; set; }
        public string ProviderClass { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datalists";
            }
        }
        /// <summary>
        /// Besides __Id, it names UniqueId, DataListName, DataSourceId and DataListTypeId.
        /// GetDataList reads by id or UniqueId, and GetDataListByDataSources reads by data source.
        /// </summary>
        public enum Property
        {
            __Id,
            UniqueId,
            DataListName,
            DataSourceId,
            DataListTypeId
        }
    }
}
