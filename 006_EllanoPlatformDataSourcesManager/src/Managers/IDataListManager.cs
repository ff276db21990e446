/*
 * Declares the operations on data lists and data sources. They read, save, import and export data
 * lists, read and save data sources and their settings, list providers and their setting options,
 * build a query, and refresh the list and provider catalogues. As in IDataApiManager, changes go
 * through ActionRequest and reads through SelectRequest. The Requests and Providers types are
 * written qualified because they share names with the imported Infos types, and some Infos types
 * are qualified as well.
 */
using System.Collections.Generic;
using Ellano.Core.Helpers.AutoComplete;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.Managers;

namespace Ellano.Platform.DataSources.Managers
{
    /// <summary>
    /// Data lists (their queries, columns and designer parts), data sources and their providers.
    /// </summary>
    public interface IDataListManager : IManager
    {
        SelectResponse<List<DataList>> GetDataLists(SelectRequest request);
        /// <summary>
        /// ImportDataList takes, and ExportDataList returns, the Providers.DataList shape, not the
        /// Infos one that the reads return.
        /// </summary>
        ActionResponse<DataList> ImportDataList(ActionRequest actionRequest, Providers.DataList dataList);
        Ellano.Platform.DataSources.Providers.DataList ExportDataList(SelectRequest srequest, long DataListId);
        /// <summary>
        /// A data list can be read by long id or by UniqueId, and GetDataListById below is one more
        /// reader by id.
        /// </summary>
        SelectResponse<Ellano.Platform.DataSources.Infos.DataList> GetDataList(SelectRequest request, long Id);
        SelectResponse<Ellano.Platform.DataSources.Infos.DataList> GetDataList(SelectRequest request, string UniqueId);
        SelectResponse<List<Option>> DataListAutoComplete(SelectRequest srequest, string term, string authtoken);
        SelectResponse<DataSourceProvider> GetDataSourceProvider(SelectRequest request, string UniqueId);
        SelectResponse<DataSourceProvider> GetDataSourceProvider(SelectRequest request, long DataSourceProviderId);
        /// <summary>
        /// It takes both UniqueId and DataSourceProviderId, the two keys that SourceSettingOption
        /// names in its Property enum.
        /// </summary>
        SelectResponse<SourceSettingOption> GetSourceSettingOptions(SelectRequest request, string UniqueId, long DataSourceProviderId);
        SelectResponse<Ellano.Platform.DataSources.Infos.DataSource> GetDataSource(SelectRequest request, string UniqueId);
        SelectResponse<Ellano.Platform.DataSources.Infos.DataSource> GetDataSource(SelectRequest request, long DataSourceId);
        SelectResponse<List<DataSourceProvider>> GetDataSourceProviders(SelectRequest request);
        /// <summary>
        /// It lists the data sources of one provider by its id, the DataSourceProviderId carried on
        /// DataSource.
        /// </summary>
        SelectResponse<List<Ellano.Platform.DataSources.Infos.DataSource>> GetDataSourcesByProviderId(SelectRequest request, long dataSourceProviderId);
        /// <summary>
        /// RefreshDataLists has a RefreshDataLists_old twin with the same signature.
        /// RefreshDataSourceProviders answers with a typed DataSourceProvider.
        /// </summary>
        ActionResponse RefreshDataLists(ActionRequest request);
        ActionResponse RefreshDataLists_old(ActionRequest request);
        ActionResponse<DataSourceProvider> RefreshDataSourceProviders(ActionRequest request);
        ActionResponse<DataList> SaveDataList(ActionRequest actionRequest, DataSources.Requests.DataList dataList);
        ActionResponse<Ellano.Platform.DataSources.Infos.DataSource> SaveDataSource(ActionRequest actionRequest, Ellano.Platform.DataSources.Requests.DataSource dataSource);
        ActionResponse<DataSourceSetting> SaveDataSourceSetting(ActionRequest actionRequest, DataSources.Requests.DataSourceSetting dataSourceSetting);
        /// <summary>
        /// BuildQuery takes a Requests.Query and answers with a typed Query.
        /// </summary>
        ActionResponse<Query> BuildQuery(ActionRequest request, DataSources.Requests.Query obj);
        SelectResponse<DataList> GetDataListById(SelectRequest selectRequest, long dataListId);
        SelectResponse<List<DataListColumn>> _GetDataListColumns(SelectRequest selectRequest, long dataListId);
        /// <summary>
        /// GetColumnName and Parse take plain strings and use no request or response, unlike every
        /// other member here.
        /// </summary>
        string GetColumnName(string ColumnString, string ReportColumnName);
        List<string> Parse(string columnString);
        /// <summary>
        /// GetDataListByDataSources takes one Id, while GetDataListByDataSource takes an Id and a
        /// DataListId.
        /// </summary>
        SelectResponse<List<DataList>> GetDataListByDataSources(SelectRequest request, long Id);
        SelectResponse<List<DataList>> GetDataListByDataSource(SelectRequest request, long Id, long DataListId);
        /// <summary>
        /// It takes ColumnString and ReplaceQueryString, the two DataListEntity fields that the
        /// DataList info does not carry.
        /// </summary>
        ActionResponse UpdateDatalistString(ActionRequest request, long DatalistId, string ColumnString, string ReplaceQueryString);
    }
}
