/*
 * Declares the operations on data APIs. They keep the catalogue of data APIs and method providers
 * current, run an API through Get, Set or Delete, and handle its logs, its queue, and its import
 * and export. Changes take an ActionRequest and answer an ActionResponse, while reads take a
 * SelectRequest and answer a SelectResponse, typed where a result comes back. The using aliases
 * bind DataApi, MethodProvider and ApiQueue to the Infos types and DataApiLog to the Requests
 * type, so the other same-named types are written qualified, such as Requests.DataApi and
 * Providers.DataApi.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ellano.Core.Helpers.AutoComplete;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.Managers;
using ApiQueue = Ellano.Platform.DataSources.Infos.ApiQueue;
using DataApi = Ellano.Platform.DataSources.Infos.DataApi;
using DataApiLog = Ellano.Platform.DataSources.Requests.DataApiLog;
using MethodProvider = Ellano.Platform.DataSources.Infos.MethodProvider;

namespace Ellano.Platform.DataSources.Managers
{
    /// <summary>
    /// The data-API catalogue (data APIs, method providers, the registry refresh), the execution of
    /// data APIs (Get, Set, Delete), their logs and queue, and their import and export.
    /// </summary>
    public interface IDataApiManager : IManager
    {
        /// <summary>
        /// There are two RefreshDataApis overloads, one taking a Manager name and one, the last
        /// member, taking only the request. RefreshDataApis_Old has the same signature as the
        /// first.
        /// </summary>
        ActionResponse RefreshDataApis(ActionRequest request, string Manager);
        ActionResponse RefreshDataApis_Old(ActionRequest request, string Manager);
        ActionResponse<MethodProvider> SaveMethodProvider(ActionRequest request, Requests.MethodProvider obj);
        ActionResponse<DataApi> SaveDataApi(ActionRequest request, Requests.DataApi obj);
        /// <summary>
        /// Get, Set and Delete run a data API, each with an options object of its own type. Delete
        /// is overloaded again below with a plain long Id.
        /// </summary>
        SelectResponse Get(SelectRequest request, GetApiOptions options);
        ActionResponse Set(ActionRequest request, SetApiOptions options);
        ActionResponse Delete(ActionRequest request, DeleteApiOptions options);
        ActionResponse ResetStaticVariable(ActionRequest request);
        /// <summary>
        /// GetApiLogItems pages the items of one RefId by page and rows and returns string content,
        /// while GetApiLogItem returns one typed ApiLogItem by its string id.
        /// </summary>
        SelectResponse<string> GetApiLogItems(SelectRequest request, Int64 RefId, Int32 page, Int32 rows);
        SelectResponse<ApiLogItem> GetApiLogItem(SelectRequest request, string ApiLogItemId);
        SelectResponse GetDataApiLogCount(SelectRequest request);
        /// <summary>
        /// Because of the alias, the DataApiLog returned here is the Requests type, the same type
        /// UpdateDataApiLog takes.
        /// </summary>
        SelectResponse<DataApiLog> GetDataApiLog(SelectRequest request, string DataApiLogId);
        ActionResponse UpdateDataApiLog(ActionRequest request, Requests.DataApiLog obj);
        ActionResponse ExecuteFailedApi(ActionRequest request, string DataApiLogId);
        /// <summary>
        /// Export answers a SelectResponse, while ExportDataApi returns a Providers.DataApi. The
        /// two Import overloads likewise read either a file or a Providers.DataApi, and the latter
        /// also takes an IsDuplicate flag.
        /// </summary>
        SelectResponse Export(SelectRequest srequest, Int64 DataApiId);
        Providers.DataApi ExportDataApi(SelectRequest srequest, Int64 DataApiId);
        ActionResponse Import(ActionRequest request, FileInfo FilePath);
        ActionResponse<DataApi> Import(ActionRequest request, bool IsDuplicate, Providers.DataApi obj);
        ActionResponse SaveApiQueue(ActionRequest request, Requests.ApiQueue obj);
        ActionResponse ExecuteFailedApiQueue(ActionRequest request, string apiQueueId);
        /// <summary>
        /// ExecuteApiQueueAsync returns void, so unlike ExecuteApiQueue it gives the caller no
        /// ActionResponse to inspect.
        /// </summary>
        ActionResponse ExecuteApiQueue(ActionRequest request);
        void ExecuteApiQueueAsync(ActionRequest request);
        SelectResponse<List<ApiQueue>> GetApiQueueItems(SelectRequest request);
        ActionResponse DeleteApiQueue(ActionRequest request);
        /// <summary>
        /// GetApiQueueCountByStatus counts by the ApiStatusId exposed on ApiQueue, while
        /// GetApiQueueCount takes no filter.
        /// </summary>
        SelectResponse GetApiQueueCountByStatus(SelectRequest request, int ApiStatusId);
        SelectResponse GetApiQueueCount(SelectRequest request);
        /// <summary>
        /// This lookup takes the fields a DataApiEntity stores, namely package, app, module and
        /// method names, request type and the id flag, plus a parameter dictionary.
        /// </summary>
        SelectResponse<DataApi> GetDataApi(SelectRequest request, string PackageName, string AppName, string ModuleName, string MethodName, IDictionary<string, object> Parameters, int RequestTypeId, bool HasIdvalue);
        SelectResponse<DataApi> GetDataApi(SelectRequest request, long DataApiId);
        SelectResponse<List<DataApi>> GetDataApis(SelectRequest request);
        SelectResponse<List<DataApi>> GetDataApis(SelectRequest request, long InstalledAppId);
        SelectResponse<DataApi> GetDataApi(SelectRequest request, string UniqueId);
        /// <summary>
        /// This second Delete overload removes by a long Id instead of running a data API's delete
        /// with options.
        /// </summary>
        ActionResponse Delete(ActionRequest request, long Id);
        SelectResponse<string> GetProperties(SelectRequest srequest, string paramType);
        SelectResponse<MethodProvider> GetMethodProvider(SelectRequest request, long MethodProviderId);
        SelectResponse<MethodProvider> GetMethodProvider(SelectRequest request, string UniqueId);
        /// <summary>
        /// Both autocompletes take a search term and an authtoken string and return Option lists.
        /// MethodProviderAutoComplete also takes a systemname.
        /// </summary>
        SelectResponse<List<Option>> MethodProviderAutoComplete(SelectRequest srequest, string systemname, string term, string authtoken);
        SelectResponse<List<string>> GetManagers(SelectRequest request);
        SelectResponse<List<Option>> ManagerAutoComplete(SelectRequest srequest, string term, string authtoken);
        ActionResponse RefreshDataApis(ActionRequest request);
    }
}
