/*
 * Imports data API definitions and runs a stored queue of API calls. Import resolves the installed
 * app, report, form or method provider the definition points to, then inserts it or updates the
 * row with the same unique id, all in one transaction. Queue entries are saved with the caller's
 * encrypted identity and serialized `SetApiOptions`. Later runs decrypt that identity, replay the
 * options through `Set`, and write back `Completed` or `Failed`. A static flag keeps queue runs
 * from overlapping. Helpers count queue rows, delete completed ones, and probe every `IInfo`
 * query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Ellano.Core;
using Ellano.Core.Enums;
using Ellano.Core.Helpers;
using Ellano.Core.Helpers.Infos;
using Ellano.Dependency;
using Ellano.Platform.Analytics.Managers;
using Ellano.Platform.Common.Enums;
using Ellano.Platform.Common.Helpers;
using Ellano.Platform.Configuration;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Entities;
using Ellano.Platform.DataSources.Extensions;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.DataSources.Managers;
using Ellano.Platform.DataSources.Providers;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.Forms.Managers;
using Ellano.Platform.Managers;
using Ellano.Platform.Membership;
using Ellano.Security.Principal;
using Ellano.Data.Expressions.Enums;
using Ellano.Data.Expressions;
using Ellano.Platform.DataSources.Enums;
using Ellano.Data;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.Apps.Managers;
using DataApi = Ellano.Platform.DataSources.Infos.DataApi;
using ApiQueue = Ellano.Platform.DataSources.Infos.ApiQueue;

namespace Ellano.Platform.DataSources.Managers
{
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        private IReflectionHelper _reflectionHelper = new ReflectionHelper();
        #region "Data Apis"
        /// <summary>
        /// Unlike the report and form lookups, the installed-app and method-provider lookups are
        /// used without a null check. An unknown unique id there fails on the `.Result` member
        /// access rather than returning an error response.
        /// </summary>
        public ActionResponse<DataApi> Import(ActionRequest request, bool IsDuplicate, Providers.DataApi obj)
        {
            IAppManager _AppManager = DependencyConfig.Resolve<IAppManager>();
            IReportManager _ReportManager = DependencyConfig.Resolve<IReportManager>();
            IFormManager _FormManager = DependencyConfig.Resolve<IFormManager>();

            // All lookups, the dependent import and the save share this transaction, which is
            // committed on both the success path and the form-import error path.
            using (var trn = request.BeginTransaction())
            {
                SelectRequest sreq = SelectRequest.FromRequest(request);
                List<string> errors = new List<string>();
                long InstalledAppId = 0;
                if (obj.InstalledAppUniqueId != null)
                {
                    var Installedapp = _AppManager.GetInstalledApp(sreq, obj.InstalledAppUniqueId).Result;
                    InstalledAppId = Installedapp.InstalledAppId;
                }


                long MethodProviderId = 0;
                string IdValue = "";
                // Report, Form and Method set `IdValue` or `MethodProviderId`; any other execution
                // type leaves both at their defaults. The save condition below then decides
                // whether that type is saved at all.
                if (obj.ExecutionType == ExecutionType.Report)
                {
                    var report = _ReportManager.GetReport(sreq, obj.Report.UniqueId) as SelectResponse<Ellano.Platform.Analytics.Infos.Report>;
                    // The report is imported whether or not it already exists. Its id is taken
                    // from the import only when the lookup found nothing, so an existing report
                    // keeps its own id.
                    var resp = _ReportManager.ImportReport(request, obj.Report, false);

                    IdValue = report.Result == null ? resp.Result.ReportId.ToString() : report.Result.ReportId.ToString();
                }
                else if (obj.ExecutionType == ExecutionType.Form)
                {
                    var form = _FormManager.GetForm(sreq, obj.FormUniqueId.ToString()).Result;
                    // Only a form that is not found yet is imported. A failed import commits the
                    // transaction and returns error "417" with the import's errors, so no data API
                    // row is written.
                    if (form == null)
                    {
                        var resp = _FormManager.ImportForm(request, obj.Form, false, false);
                        if (resp.Status == ResponseStatus.Success) IdValue = resp.Result.FormId.ToString();
                        else
                        {
                            trn.CommitIfStartedLocal();
                            return ActionResponse<DataApi>.CreateErrorResponse("417", resp.Errors);
                        }
                    }
                    else
                    {
                        IdValue = form.FormId.ToString();
                    }
                }
                else if (obj.ExecutionType == ExecutionType.Method)
                {
                    var MethodProv = GetMethodProvider(SelectRequest.FromRequest(request), obj.MethodProviderUniqueId.ToString()).Result;
                    MethodProviderId = MethodProv.MethodProviderId;
                }


                // Null parameter names become empty strings, while other optional text such as
                // `StaticFilter` is passed as given.
                Requests.DataApi objReq = new Requests.DataApi()
                {
                    DataApiId = 0,
                    ApiName = obj.ApiName,
                    PackageName = obj.PackageName,
                    AppName = obj.AppName,
                    ModuleName = obj.ModuleName,
                    MethodName = obj.MethodName,
                    UniqueId = IsDuplicate ? obj.DataApiUniqueId + "_duplicate" : obj.DataApiUniqueId.ToString(),
                    InstalledAppId = InstalledAppId,
                    ExecutionTypeId = (int)obj.ExecutionType,
                    RequestTypeId = (int)obj.RequestType,
                    MethodProviderId = MethodProviderId,
                    IdValue = IdValue,
                    Description = obj.Description,
                    MappingJson = obj.MappingJson,
                    ParamName1 = obj.ParamName1 == null ? "" : obj.ParamName1,
                    ParamName2 = obj.ParamName2 == null ? "" : obj.ParamName2,
                    ParamName3 = obj.ParamName3 == null ? "" : obj.ParamName3,
                    ParamName4 = obj.ParamName4 == null ? "" : obj.ParamName4,
                    ParamName5 = obj.ParamName5 == null ? "" : obj.ParamName5,
                    ParamName6 = obj.ParamName6 == null ? "" : obj.ParamName6,
                    ParamName7 = obj.ParamName7 == null ? "" : obj.ParamName7,
                    ParamName8 = obj.ParamName8 == null ? "" : obj.ParamName8,
                    StaticFilter = obj.StaticFilter,
                    ApiTypeId = (int)obj.ApiType,
                    HasIdValue = obj.HasIdValue
                };

                // Looks up by the unique id to be saved ("_duplicate" for a copy). A match turns the
                // save into an update of that existing row.
                var dataApiresp = GetDataApi(SelectRequest.FromRequest(request), objReq.UniqueId);
                if (dataApiresp.Result != null)
                {
                    objReq.DataApiId = dataApiresp.Result.DataApiId;
                }

                ActionResponse<DataApi> saveResponse = new ActionResponse<DataApi>();
                // Id 1 (Method) is saved only when a method provider was resolved, ids 2 and 3
                // (Report, Form) only when an IdValue was found, and ids 0 and 5 are always saved.
                // Any other id skips the save and returns an empty response.
                if ((objReq.ExecutionTypeId == (int)ExecutionType.Method && objReq.MethodProviderId != 0) || (objReq.ExecutionTypeId == (int)ExecutionType.Report && objReq.IdValue != "") || (objReq.ExecutionTypeId == (int)ExecutionType.Form && objReq.IdValue != "") || objReq.ExecutionTypeId == 0 || objReq.ExecutionTypeId == 5)
                {
                    saveResponse = SaveDataApi(request, objReq);
                }
                trn.CommitIfStartedLocal();

                // Errors are filled in only when the save left them null. When the save was
                // skipped, the new empty response gets this empty list.
                saveResponse.Errors ??= errors;

                return saveResponse;
            }
        }
        #endregion

        #region "API Queue"

        /// <summary>
        /// A missing or empty `ApiQueueId` creates a new row; any other value updates the row with
        /// that id. The status text is the `ApiStatus` name for the numeric id, and `Enum.GetName`
        /// gives null for an id the enum does not define.
        /// </summary>
        public ActionResponse SaveApiQueue(ActionRequest request, Requests.ApiQueue obj)
        {
            var sreq = SelectRequest.FromRequest(request);
            var entity = new ApiQueueEntity();
            if (string.IsNullOrEmpty(obj.ApiQueueId))
                entity.__IsNewEntity = true;
            else
            {
                entity.__Id = obj.ApiQueueId;
                entity.__IsNewEntity = false;
            }
            entity.TenantName = request.Identity.Name;
            entity.RequestObject = obj.RequestObject;
            // The identity is stored encrypted. The execute methods below turn it back into an
            // identity with `IdentityRegistry.GetIdentityByAuthToken` before replaying the
            // request.
            entity.Identity = request.Identity.Encrypt();
            entity.ApiStatusId = obj.ApiStatusId;
            entity.ApiStatus = Enum.GetName(typeof(ApiStatus), obj.ApiStatusId);
            entity.Headers = obj.Headers;
            entity.ResponseStatus = obj.ResponseStatus;
            entity.MethodName = obj.MethodName;
            entity.RequestUrl = obj.RequestUrl;
            entity.RemotePkId = obj.RemotePkId;
            entity.RefId = obj.RefId;
            entity.RefColumnName1 = obj.RefColumnName1;
            entity.RefColumnName2 = obj.RefColumnName2;
            entity.RefColumnName3 = obj.RefColumnName3;
            entity.RefColumnName4 = obj.RefColumnName4;
            entity.RefColumnValue1 = obj.RefColumnValue1;
            entity.RefColumnValue2 = obj.RefColumnValue2;
            entity.RefColumnValue3 = obj.RefColumnValue3;
            entity.RefColumnValue4 = obj.RefColumnValue4;

            // Success and failure each return a fixed message, and the saved entity is not part of
            // the response.
            var saveResponse = _nsRepository.Save(request, entity);
            if (saveResponse.Status == ResponseStatus.Success)
            {
                entity = saveResponse.Result;
                return ActionResponse.CreateSuccessResponse("Api Queue saved Successfuly");
            }
            else
            {
                return ActionResponse.CreateErrorResponse("417", "Api Queue Save failed");
            }
        }

        [ActionMethodAttribute(ApiName = "Execute Failed Api",
            PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "executefailedapiqueue", Description = "To Execute FailedApiQueue by Api Queue",
            UniqueName = "ellano_platform_dataapis_executefailedapiqueue",
            ParamName1 = "id"
            )]
        public ActionResponse ExecuteFailedApiQueue(ActionRequest request, string apiQueueId)
        {
            var sreq = SelectRequest.FromRequest(request);
            sreq.Filter(Exp.Eq(nameof(ApiQueue.ApiQueueId), apiQueueId));
            var entity = _nsRepository.Get<ApiQueueEntity>(sreq, apiQueueId);
            if (entity != null)
            {
                var identity = IdentityRegistry.GetIdentityByAuthToken(entity.Identity);
                request.Identity = identity;
                // `RequestObject` must hold JSON for `SetApiOptions`. A malformed value throws
                // here, before any status is written.
                var options = JsonSerializer.Deserialize<SetApiOptions>(entity.RequestObject);
                var response = Set(request, options);
                if (response.Status == ResponseStatus.Success)
                {
                    entity.ApiStatus = ApiStatus.Completed.ToString();
                    entity.ApiStatusId = (int)ApiStatus.Completed;
                }
                else
                {
                    entity.ApiStatus = ApiStatus.Failed.ToString();
                    entity.ApiStatusId = (int)ApiStatus.Failed;
                }
                // The message from `Set` is stored as the row's response status whether the call
                // succeeded or failed.
                entity.ResponseStatus = response.Message;
                _nsRepository.Save(request, entity);
                // Only an `Error` status is turned into a generic failure. Any other status,
                // including one that was marked `Failed` above, returns the `Set` response
                // unchanged.
                if (response.Status == ResponseStatus.Error)
                {
                    return ActionResponse.CreateErrorResponse("417", "Failed");
                }
                else return response;
            }
            else return null;
        }

        [ActionMethodAttribute(ApiName = "Execute ApiQueue",
          PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "executeapiqueue", Description = "To Execute ApiQueue",
          UniqueName = "ellano_platform_dataapis_executeapiqueue"
          )]
        public ActionResponse ExecuteApiQueue(ActionRequest request)
        {
            _ExecuteApiQueue(request);
            return ActionResponse.CreateSuccessResponse("Thread Completed");
        }

        /// <summary>
        /// Static, so it is shared by every manager instance in the process. It is true while a
        /// queue run is in progress.
        /// </summary>
        private static bool IsAlreadyExecuting = false;

        /// <summary>
        /// Processes every `Submitted` row in parallel, then clears the flag and calls itself again
        /// so that rows submitted during the batch are picked up. The recursion ends when a read
        /// finds no `Submitted` rows. Rows being executed have already been moved to `Executing`,
        /// `Completed` or `Failed`.
        /// </summary>
        private void _ExecuteApiQueue(ActionRequest request)
        {
            try
            {
                // Sets the flag to true and returns its old value. An old value of true means
                // another run is active, so this call returns at once without touching the flag.
                if (System.Threading.Interlocked.Exchange(ref IsAlreadyExecuting, true))
                    return;

                var sreq = SelectRequest.FromRequest(request);
                var queueItems = GetApiQueueItems(sreq);
                if (queueItems.Result.Count != 0)
                {
                    Parallel.ForEach(queueItems.Result, (item) =>
                    {
                        // Each item gets its own request, so the parallel bodies do not share a
                        // request; Set runs it as the identity the item was queued with.
                        var itemRequest = new ActionRequest() { Identity = request.Identity };
                        var itemSelectRequest = SelectRequest.FromRequest(itemRequest);
                        // Starts with the listed item's key and columns so the catch block marks that
                        // item Failed even when Get throws (its other columns are then left empty).
                        ApiQueueEntity entity = new ApiQueueEntity { __Id = item.ApiQueueId, MethodName = item.MethodName, Identity = item.Identity, RequestObject = item.RequestObject };
                        try
                        {
                            // The row is marked `Executing` before `Set` runs. A later read of
                            // `Submitted` rows, including the recursive one, will not take it
                            // again while it runs.
                            entity = _nsRepository.Get<ApiQueueEntity>(itemSelectRequest, item.ApiQueueId);
                            entity.ApiStatus = ApiStatus.Executing.ToString();
                            entity.ApiStatusId = (int)ApiStatus.Executing;

                            var saveResponse = _nsRepository.Save(itemRequest, entity);
                            // If the `Executing` save fails, the item is not executed and keeps
                            // the status it had.
                            if (saveResponse.Status == ResponseStatus.Success)
                            {
                                // The identity and options come from the listed item rather than
                                // the reloaded entity. `IsQueue` is set so `Set` can tell it is
                                // being replayed from the queue.
                                var identity = IdentityRegistry.GetIdentityByAuthToken(item.Identity);
                                itemRequest.Identity = identity;
                                var options = JsonSerializer.Deserialize<SetApiOptions>(item.RequestObject);
                                options.IsQueue = true;
                                var response = Set(itemRequest, options);
                                if (response.Status == ResponseStatus.Success)
                                {
                                    entity.ApiStatus = ApiStatus.Completed.ToString();
                                    entity.ApiStatusId = (int)ApiStatus.Completed;
                                }
                                else
                                {
                                    entity.ApiStatus = ApiStatus.Failed.ToString();
                                    entity.ApiStatusId = (int)ApiStatus.Failed;
                                }
                                entity.ResponseStatus = response.Message;
                                _nsRepository.Save(itemRequest, entity);
                            }
                        }
                        catch (Exception ex)
                        {
                            entity.ApiStatus = ApiStatus.Failed.ToString();
                            entity.ApiStatusId = (int)ApiStatus.Failed;
                            // The inner exception's message is stored when one exists, since it
                            // usually carries the underlying cause.
                            entity.ResponseStatus = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            _nsRepository.Save(itemRequest, entity);
                        }
                    });
                    // The flag is cleared before the recursive call because that call must acquire
                    // it again to proceed.
                    IsAlreadyExecuting = false;
                    _ExecuteApiQueue(request);
                }
                else
                    IsAlreadyExecuting = false;
            }

            catch (Exception ex)
            {
                // Clears the flag so a failed run does not block every later run, then rethrows
                // the original exception.
                IsAlreadyExecuting = false;
                throw;
            }
        }

        [ActionMethodAttribute(ApiName = "Re Intiate ApiQueue",
         PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "reintiateapiqueue", Description = "To Re Intiate ApiQueue",
         UniqueName = "ellano_platform_dataapis_reintiateapiqueue"
         )]
        public void ExecuteApiQueueAsync(ActionRequest request)
        {
            Task.Run(() =>
              {
                  _ExecuteApiQueue(request);
              });
        }

        /// <summary>
        /// Adds a `Submitted` status filter to whatever filter the request already has. Rows are
        /// sorted oldest first by `createddate`.
        /// </summary>
        public SelectResponse<List<ApiQueue>> GetApiQueueItems(SelectRequest request)
        {
            var exp = request.Filter();
            exp &= Exp.Eq(ApiQueue.Property.ApiStatusId.ToString(), (int)ApiStatus.Submitted);
            request.SortBy(new Ellano.Data.Sorting.SortList { new Ellano.Data.Sorting.Sort("createddate", Ellano.Data.Enums.SortOrder.Ascending) });
            request.Filter(exp);
            var info = new ApiQueue();
            // Only these six columns are read, which covers all the fields the queue run uses from
            // each item.
            var columns = new List<string>();
            columns.Add("createddate");
            columns.Add(nameof(ApiQueue.ApiQueueId));
            columns.Add(nameof(ApiQueue.MethodName));
            columns.Add(nameof(ApiQueue.ApiStatusId));
            columns.Add(nameof(ApiQueue.Identity));
            columns.Add(nameof(ApiQueue.RequestObject));

            GetOptions getOptions = new GetOptions() { TableName = info.__TableName, Columns = columns };
            var listResponse = _nsRepository.GetList(request, getOptions);
            // The repository returns rows as JSON text, which is deserialized straight into the
            // list. `TotalRecords` takes the repository's count.
            var list = JsonSerializer.Deserialize(listResponse.Data, typeof(List<ApiQueue>)) as List<ApiQueue>;
            var response = new SelectResponse<List<ApiQueue>>();

            response.Result = list;
            response.TotalRecords = listResponse.Count;
            return response;
        }

        [ActionMethodAttribute(ApiName = "Delete ApiQueue",
            PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "deleteapiqueue", Description = "To delete Completed stage ApiQueue Items",
            UniqueName = "ellano_platform_dataapis_deleteapiqueue"
            )]
        public ActionResponse DeleteApiQueue(ActionRequest request)
        {
            using var trn = request.BeginTransaction();
            var selectRequest = SelectRequest.FromRequest(request);
            selectRequest.Filter(Exp.Eq(nameof(ApiQueue.ApiStatusId), (int)ApiStatus.Completed));
            var completedItems = _nsRepository.GetList<ApiQueueEntity>(selectRequest);
            if (completedItems.Count > 0)
            {
                foreach (var item in completedItems)
                {
                    _nsRepository.Delete<ApiQueueEntity>(request, item.ApiQueueId);
                }
            }
            trn.CommitIfStartedLocal();
            return ActionResponse.CreateSuccessResponse("Deleted");
        }

        [SelectMethodAttribute(ApiName = "get api queue count", AppName = "platform", Description = "get api queue count",
            UniqueName = "ellano_platform_dataapis_getapiqueuecountbystatus",
            MethodName = "getapiqueuecountbystatus",
            ModuleName = "dataapis",
            PackageName = "ellano",
            HasIdValue = true)]
        public SelectResponse GetApiQueueCountByStatus(SelectRequest request, int ApiStatusId)
        {
            var exp = request.Filter();
            if (ApiStatusId != 0)
                exp &= Exp.Eq(ApiQueue.Property.ApiStatusId.ToString(), ApiStatusId);
            request.Filter(exp);
            return GetApiQueueCount(request);
        }


        [SelectMethodAttribute(ApiName = "get api queue count", AppName = "platform", Description = "get api queue count",
           UniqueName = "ellano_platform_dataapis_getapiqueuecount",
           MethodName = "getapiqueuecount",
           ModuleName = "dataapis",
           PackageName = "ellano")]
        public SelectResponse GetApiQueueCount(SelectRequest request)
        {
            var exp = request.Filter();
            var info = new ApiQueue();
            var connection = new ConnectionInfo() { DatabaseId = request.Identity.TenantId.ToString(), Transaction = request.Transaction };
            if (exp == null)
                exp = Exp.True;
            var count = _nsdbContext.Count(connection, info.__TableName, exp);
            var response = new SelectResponse();
            response.TotalRecords = count;
            return response;
        }
        #endregion

        #region "DataApi Details"
        private static List<DataApiOptions> DataApiList = new List<DataApiOptions>();

        /// <summary>
        /// Instantiates each class implementing `IInfo` and runs its query for one row under a
        /// fixed identity with tenant 2. Types deriving from `NBaseInfo` or implementing
        /// `ICommonBaseInfo` are skipped.
        /// </summary>
        public string checkInfos()
        {
            IReflectionHelper reflectionHelper = DependencyConfig.Resolve<IReflectionHelper>();
            IEnumerable<Type> infoTypes = reflectionHelper.FindClassesOfType(typeof(IInfo), false);

            var request = new SelectRequest(null);
            request.Identity = new Ellano.Security.Principal.AppIdentity("testuser", 1);
            request.Identity.TenantId = 2;

            foreach (var type in infoTypes)
            {
                // Instantiation is outside the `try`, so a type that cannot be created throws to
                // the caller instead of being reported by name.
                var obj = (IInfo)Activator.CreateInstance(type);
                var query = obj.GetQuery();
                var baseobj = obj as Ellano.Platform.Data.NBaseInfo;
                var commonobj = obj as Ellano.Platform.Common.Infos.ICommonBaseInfo;
                try
                {
                    if (query != null && baseobj == null && commonobj == null)
                    {
                        request.SetPaging(0, 1);
                        query = query.SetMaxResults(1);
                        var dataTable = GetDataTable(request, query);
                        // The first type whose query returns a null table is reported with its
                        // assembly-qualified name and query text. One whose query throws is
                        // reported by name only. Either way, the remaining types are not checked.
                        if (dataTable == null)
                            return obj.GetType().AssemblyQualifiedName + "query : " + query.ToString();
                    }
                }
                catch (Exception ex)
                {
                    return obj.GetType().AssemblyQualifiedName;
                }
            }
            return "All Success";
        }
        #endregion

    }
}
