using System.Collections.Generic;
using System.Dynamic;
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
        ActionResponse<DataList> ImportDataList(ActionRequest actionRequest, Providers.DataList dataList);
        Ellano.Platform.DataSources.Providers.DataList ExportDataList(SelectRequest srequest, long DataListId);
        SelectResponse<Ellano.Platform.DataSources.Infos.DataList> GetDataList(SelectRequest request, long Id);
        SelectResponse<Ellano.Platform.DataSources.Infos.DataList> GetDataList(SelectRequest request, string UniqueId);
        SelectResponse<List<Option>> DataListAutoComplete(SelectRequest srequest, string term, string authtoken);
        SelectResponse<DataSourceProvider> GetDataSourceProvider(SelectRequest request, string UniqueId);
        SelectResponse<DataSourceProvider> GetDataSourceProvider(SelectRequest request, long DataSourceProviderId);
        SelectResponse<SourceSettingOption> GetSourceSettingOptions(SelectRequest request, string UniqueId, long DataSourceProviderId);
        SelectResponse<Ellano.Platform.DataSources.Infos.DataSource> GetDataSource(SelectRequest request, string UniqueId);
        SelectResponse<Ellano.Platform.DataSources.Infos.DataSource> GetDataSource(SelectRequest request, long DataSourceId);
        SelectResponse<List<DataSourceProvider>> GetDataSourceProviders(SelectRequest request);
        SelectResponse<List<Ellano.Platform.DataSources.Infos.DataSource>> GetDataSourcesByProviderId(SelectRequest request, long dataSourceProviderId);
        ActionResponse RefreshDataLists(ActionRequest request);
        ActionResponse RefreshDataLists_old(ActionRequest request);
        ActionResponse<DataSourceProvider> RefreshDataSourceProviders(ActionRequest request);
        ActionResponse<DataList> SaveDataList(ActionRequest actionRequest, DataSources.Requests.DataList dataList);
        ActionResponse<Ellano.Platform.DataSources.Infos.DataSource> SaveDataSource(ActionRequest actionRequest, Ellano.Platform.DataSources.Requests.DataSource dataSource);
        ActionResponse<DataSourceSetting> SaveDataSourceSetting(ActionRequest actionRequest, DataSources.Requests.DataSourceSetting dataSourceSetting);
        ActionResponse<DataListColumn> _SaveDataListColumns(ActionRequest actionRequest, long DataListId, DataSources.Requests.DataListColumn column);
        ActionResponse<DataListColumn> _SaveDataListTable(ActionRequest actionRequest, DataSources.Requests.DataListTable dataListTable);
        ActionResponse<DataListJoin> _SaveDataListJoins(ActionRequest actionRequest, DataSources.Requests.DataListJoin join);
        ActionResponse<DataListCondition> _SaveDataListConditions(ActionRequest actionRequest, DataSources.Requests.DataListsCondition condition);
        ActionResponse<DataListConditionGroup> _SaveDataListConditionGroups(ActionRequest actionRequest, DataSources.Requests.DataListsConditionGroup conditiongroups);
        ActionResponse _SaveFlatTable(ActionRequest actionRequest, string datalistName, string queryString);
        ActionResponse<Query> BuildQuery(ActionRequest request, DataSources.Requests.Query obj);
        SelectResponse<ExpandoObject> GetData(SelectRequest request, string querystring);
        SelectResponse<DataList> GetDataListById(SelectRequest selectRequest, long dataListId);
        SelectResponse<List<DataListColumn>> _GetDataListColumns(SelectRequest selectRequest, long dataListId);
        SelectResponse<DataListColumn> _GetDataListColumn(SelectRequest selectRequest, long dataListId, string ColumnName);
        SelectResponse<List<DataListConditionGroup>> _GetDataListConditionGroups(SelectRequest selectRequest, long dataListId);
        SelectResponse<List<DataListCondition>> _GetDataListConditions(SelectRequest selectRequest, long conditionGroupId);
        SelectResponse<List<DataListJoin>> _GetDataListJoins(SelectRequest selectRequest, long dataListId);
        SelectResponse<List<DataListTable>> _GetDataListTables(SelectRequest selectRequest, long dataListId);
        int GetDataTypeId(string DataType);
        string GetColumnName(string ColumnString, string ReportColumnName);
        List<string> Parse(string columnString);
        SelectResponse<List<DataList>> GetDataListByDataSources(SelectRequest request, long Id);
        SelectResponse<List<DataList>> GetDataListByDataSource(SelectRequest request, long Id, long DataListId);
        ActionResponse UpdateDatalistString(ActionRequest request, long DatalistId, string ColumnString, string ReplaceQueryString);
        ActionResponse UpdateDataListColumns(ActionRequest areuqest, long DataListId, string Querystring, string ColumnString);
    }
}
