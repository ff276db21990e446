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
        public ActionResponse<DataApi> Import(ActionRequest request, bool IsDuplicate, Providers.DataApi obj)
        {
            IAppManager _AppManager = DependencyConfig.Resolve<IAppManager>();
            IReportManager _ReportManager = DependencyConfig.Resolve<IReportManager>();
            IFormManager _FormManager = DependencyConfig.Resolve<IFormManager>();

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
                if (obj.ExecutionType == ExecutionType.Report)
                {
                    var report = _ReportManager.GetReport(sreq, obj.Report.UniqueId) as SelectResponse<Ellano.Platform.Analytics.Infos.Report>;
                    var resp = _ReportManager.ImportReport(request, obj.Report, false);

                    // Uses the existing report's id when one is already stored, otherwise the id
                    // of the report just imported.
                    IdValue = report.Result == null ? resp.Result.ReportId.ToString() : report.Result.ReportId.ToString();
                }
                else if (obj.ExecutionType == ExecutionType.Form)
                {
                    var form = _FormManager.GetForm(sreq, obj.FormUniqueId.ToString()).Result;
                    if (form == null)
                    {
                        var resp = _FormManager.ImportForm(request, obj.Form, false, false);
                        if (resp.Status == ResponseStatus.Success) IdValue = resp.Result.FormId.ToString();
                        else
                        {
                            // Commits before returning, so work already done in this transaction
                            // is kept even though the form import failed.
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
                    // Only the method provider id is recorded for this type; IdValue stays empty.
                    var MethodProv = GetMethodProvider(SelectRequest.FromRequest(request), obj.MethodProviderUniqueId.ToString()).Result;
                    MethodProviderId = MethodProv.MethodProviderId;
                }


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

                ActionResponse<DataApi> resInner = new ActionResponse<DataApi>();
                // ExecutionTypeId is compared as a raw number here. Id 1 is saved only when a
                // method provider was resolved, ids 2 and 3 only when an IdValue was found, and
                // ids 0 and 5 are always saved. Any other id skips the save and returns an empty
                // response.
                if ((objReq.ExecutionTypeId == 1 && objReq.MethodProviderId != 0) || (objReq.ExecutionTypeId == 2 && objReq.IdValue != "") || (objReq.ExecutionTypeId == 3 && objReq.IdValue != "") || objReq.ExecutionTypeId == 0 || objReq.ExecutionTypeId == 5)
                {
                    resInner = SaveDataApi(request, objReq);
                }
                trn.CommitIfStartedLocal();

                resInner.Errors ??= errors;

                return resInner;
            }
        }
        #endregion

        #region "API Queue"

        public ActionResponse SaveApiQueue(ActionRequest request, Requests.ApiQueue obj)
        {
            var sreq = SelectRequest.FromRequest(request);
            var _Obj = new ApiQueueEntity();
            // An empty ApiQueueId means insert; otherwise the row with that id is overwritten.
            if (string.IsNullOrEmpty(obj.ApiQueueId))
                _Obj.__IsNewEntity = true;
            else
            {
                _Obj.__Id = obj.ApiQueueId;
                _Obj.__IsNewEntity = false;
            }
            _Obj.TenantName = request.Identity.Name;
            _Obj.RequestObject = obj.RequestObject;
            // The identity is stored encrypted. The execute methods later turn it back into an
            // identity with IdentityRegistry.GetIdentityByAuthToken.
            _Obj.Identity = request.Identity.Encrypt();
            _Obj.ApiStatusId = obj.ApiStatusId;
            // Stores the enum name alongside the id; an id with no matching ApiStatus member gives
            // a null name.
            _Obj.ApiStatus = Enum.GetName(typeof(ApiStatus), obj.ApiStatusId);
            _Obj.Headers = obj.Headers;
            _Obj.ResponseStatus = obj.ResponseStatus;
            _Obj.MethodName = obj.MethodName;
            _Obj.RequestUrl = obj.RequestUrl;
            _Obj.RemotePkId = obj.RemotePkId;
            _Obj.RefId = obj.RefId;
            _Obj.RefColumnName1 = obj.RefColumnName1;
            _Obj.RefColumnName2 = obj.RefColumnName2;
            _Obj.RefColumnName3 = obj.RefColumnName3;
            _Obj.RefColumnName4 = obj.RefColumnName4;
            _Obj.RefColumnValue1 = obj.RefColumnValue1;
            _Obj.RefColumnValue2 = obj.RefColumnValue2;
            _Obj.RefColumnValue3 = obj.RefColumnValue3;
            _Obj.RefColumnValue4 = obj.RefColumnValue4;

            var res = _nsRepository.Save(request, _Obj);
            if (res.Status == ResponseStatus.Success)
            {
                _Obj = res.Result;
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
            // The filter and the id both select the same single queue row.
            sreq.Filter(Exp.Eq(nameof(ApiQueue.ApiQueueId), apiQueueId));
            // When no row matches, the method returns null rather than an error response.
            var _Obj = _nsRepository.Get<ApiQueueEntity>(sreq, apiQueueId);
            if (_Obj != null)
            {
                var id = IdentityRegistry.GetIdentityByAuthToken(_Obj.Identity);
                request.Identity = id;
                // The stored RequestObject must be JSON for SetApiOptions; otherwise Deserialize
                // throws.
                var e = JsonSerializer.Deserialize<SetApiOptions>(_Obj.RequestObject);
                var r = Set(request, e);
                if (r.Status == ResponseStatus.Success)
                {
                    _Obj.ApiStatus = ApiStatus.Completed.ToString();
                    _Obj.ApiStatusId = (int)ApiStatus.Completed;
                }
                else
                {
                    _Obj.ApiStatus = ApiStatus.Failed.ToString();
                    _Obj.ApiStatusId = (int)ApiStatus.Failed;
                }
                _Obj.ResponseStatus = r.Message;
                var res = _nsRepository.Save(request, _Obj);
                // Only an Error status becomes the generic 417 response. Any other status returns
                // Set's own response, after the outcome has been saved on the row.
                if (r.Status == ResponseStatus.Error)
                {
                    return ActionResponse.CreateErrorResponse("417", "Failed");
                }
                else return r;
            }
            else return null;
        }

        [ActionMethodAttribute(ApiName = "Execute ApiQueue",
          PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "executeapiqueue", Description = "To Execute ApiQueue",
          UniqueName = "ellano_platform_dataapis_executeapiqueue"
          )]
        public ActionResponse ExecuteApiQueue(ActionRequest request)
        {
            // Runs the queue synchronously; the message is returned whether or not items ran or
            // the run was skipped by the guard.
            _ExecuteApiQueue(request);
            return ActionResponse.CreateSuccessResponse("Thread Completed");
        }

        /// <summary>
        /// Static, so one flag is shared by every instance of this manager and blocks a second run
        /// from starting while a run is in progress.
        /// </summary>
        private static bool IsAlreadyExecuting = false;

        private void _ExecuteApiQueue(ActionRequest request)
        {
            try
            {
                if (System.Threading.Interlocked.Exchange(ref IsAlreadyExecuting, true))
                    return;

                var sreq = SelectRequest.FromRequest(request);
                var sr = GetApiQueueItems(sreq);
                if (sr.Result.Count != 0)
                {
                    Parallel.ForEach(sr.Result, (item) =>
                    {
                        // Each item gets its own request, so the parallel bodies do not share a
                        // request; Set runs it as the identity the item was queued with.
                        var areq = new ActionRequest() { Identity = request.Identity };
                        var sReq = SelectRequest.FromRequest(areq);
                        // Starts with the listed item's key and columns so the catch block marks that
                        // item Failed even when Get throws (its other columns are then left empty).
                        ApiQueueEntity _Obj = new ApiQueueEntity { __Id = item.ApiQueueId, MethodName = item.MethodName, Identity = item.Identity, RequestObject = item.RequestObject };
                        try
                        {
                            _Obj = _nsRepository.Get<ApiQueueEntity>(sReq, item.ApiQueueId);
                            // Marking the item Executing and saving it first keeps it out of the
                            // next GetApiQueueItems call, which fetches only Submitted items.
                            _Obj.ApiStatus = ApiStatus.Executing.ToString();
                            _Obj.ApiStatusId = (int)ApiStatus.Executing;

                            var res = _nsRepository.Save(areq, _Obj);
                            if (res.Status == ResponseStatus.Success)
                            {
                                var id = IdentityRegistry.GetIdentityByAuthToken(item.Identity);
                                areq.Identity = id;
                                var e = JsonSerializer.Deserialize<SetApiOptions>(item.RequestObject);
                                // Tells Set that the call is coming from the queue.
                                e.IsQueue = true;
                                var r = Set(areq, e);
                                if (r.Status == ResponseStatus.Success)
                                {
                                    _Obj.ApiStatus = ApiStatus.Completed.ToString();
                                    _Obj.ApiStatusId = (int)ApiStatus.Completed;
                                }
                                else
                                {
                                    _Obj.ApiStatus = ApiStatus.Failed.ToString();
                                    _Obj.ApiStatusId = (int)ApiStatus.Failed;
                                }
                                _Obj.ResponseStatus = r.Message;
                                var res2 = _nsRepository.Save(areq, _Obj);
                            }
                        }
                        catch (Exception ex)
                        {
                            _Obj.ApiStatus = ApiStatus.Failed.ToString();
                            _Obj.ApiStatusId = (int)ApiStatus.Failed;
                            // Prefers the inner exception's message, since wrapping exceptions
                            // often hide the real cause.
                            _Obj.ResponseStatus = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            var res2 = _nsRepository.Save(areq, _Obj);
                        }
                    });
                    // The flag is cleared before the recursive call so that call can pass the
                    // guard. The recursion picks up items submitted during the batch. It stops
                    // once the Submitted query returns nothing.
                    IsAlreadyExecuting = false;
                    _ExecuteApiQueue(request);
                }
                else
                    IsAlreadyExecuting = false;
            }

            catch (Exception ex)
            {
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
            // Fire and forget: the method returns before the queue run finishes, and the caller
            // sees no result or error from it.
            Task.Run(() =>
              {
                  _ExecuteApiQueue(request);
              });
        }

        public SelectResponse<List<ApiQueue>> GetApiQueueItems(SelectRequest request)
        {
            var exp = request.Filter();
            // Only Submitted items are fetched, oldest first by created date, and the filter is
            // ANDed onto any filter the caller passed.
            exp &= Exp.Eq(ApiQueue.Property.ApiStatusId.ToString(), (int)ApiStatus.Submitted);
            request.SortBy(new Ellano.Data.Sorting.SortList { new Ellano.Data.Sorting.Sort("createddate", Ellano.Data.Enums.SortOrder.Ascending) });
            request.Filter(exp);
            var info = new ApiQueue();
            var columns = new List<string>();
            columns.Add("createddate");
            columns.Add(nameof(ApiQueue.ApiQueueId));
            columns.Add(nameof(ApiQueue.MethodName));
            columns.Add(nameof(ApiQueue.ApiStatusId));
            columns.Add(nameof(ApiQueue.Identity));
            columns.Add(nameof(ApiQueue.RequestObject));

            GetOptions getOptions = new GetOptions() { TableName = info.__TableName, Columns = columns };
            var res = _nsRepository.GetList(request, getOptions);
            // Only the listed columns are read, so the other ApiQueue properties stay at their
            // defaults in the returned list.
            var list = JsonSerializer.Deserialize(res.Data, typeof(List<ApiQueue>)) as List<ApiQueue>;
            var sr = new SelectResponse<List<ApiQueue>>();

            sr.Result = list;
            sr.TotalRecords = res.Count;
            return sr;
        }

        [ActionMethodAttribute(ApiName = "Delete ApiQueue",
            PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "deleteapiqueue", Description = "To delete Completed stage ApiQueue Items",
            UniqueName = "ellano_platform_dataapis_deleteapiqueue"
            )]
        public ActionResponse DeleteApiQueue(ActionRequest request)
        {
            using var trn = request.BeginTransaction();
            var req = SelectRequest.FromRequest(request);
            // Only Completed items are removed, one delete per row, all inside a single
            // transaction.
            req.Filter(Exp.Eq(nameof(ApiQueue.ApiStatusId), (int)ApiStatus.Completed));
            var sr = _nsRepository.GetList<ApiQueueEntity>(req);
            if (sr.Count > 0)
            {
                foreach (var f in sr)
                {
                    _nsRepository.Delete<ApiQueueEntity>(request, f.ApiQueueId);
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
            // Zero means no status filter, so every queue item is counted.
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
            // The tenant id selects the database, and the caller's transaction is reused when
            // there is one.
            var s = new ConnectionInfo() { DatabaseId = request.Identity.TenantId.ToString(), Transaction = request.Transaction };
            // With no filter, Exp.True counts every row in the table.
            if (exp == null)
                exp = Exp.True;
            var _res = _nsdbContext.Count(s, info.__TableName, exp);
            var res = new SelectResponse();
            res.TotalRecords = _res;
            return res;
        }
        #endregion

        #region "DataApi Details"
        /// <summary>
        /// Static, so the list is shared across all instances.
        /// </summary>
        private static List<DataApiOptions> DataApiList = new List<DataApiOptions>();

        /// <summary>
        /// Runs the query of each IInfo type and returns the name of the first type whose query
        /// fails or returns null. It returns "All Success" when none does.
        /// </summary>
        public string checkInfos()
        {
            IReflectionHelper reflectionHelper = DependencyConfig.Resolve<IReflectionHelper>();
            IEnumerable<Type> list = reflectionHelper.FindClassesOfType(typeof(IInfo), false);

            var request = new SelectRequest(null);
            // A fixed test identity with tenant 2 is used, so the queries run against that
            // tenant's database.
            request.Identity = new Ellano.Security.Principal.AppIdentity("testuser", 1);
            request.Identity.TenantId = 2;

            foreach (var type in list)
            {
                // Each IInfo type needs a public parameterless constructor, or CreateInstance
                // throws outside the try block and ends the whole check.
                var obj = (IInfo)Activator.CreateInstance(type);
                var query = obj.GetQuery();
                var baseobj = obj as Ellano.Platform.Data.NBaseInfo;
                var commonobj = obj as Ellano.Platform.Common.Infos.ICommonBaseInfo;
                try
                {
                    // Types deriving from NBaseInfo or ICommonBaseInfo, and types without a query,
                    // are not executed.
                    if (query != null && baseobj == null && commonobj == null)
                    {
                        // Paging and the query are both limited to one row, so each check reads at
                        // most one record.
                        request.SetPaging(0, 1);
                        query = query.SetMaxResults(1);
                        var dtres = GetDataTable(request, query);
                        if (dtres == null)
                            return obj.GetType().AssemblyQualifiedName + "query : " + query.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // A thrown query reports only the type name, without the query text.
                    return obj.GetType().AssemblyQualifiedName;
                }
            }
            return "All Success";
        }
        #endregion

    }
}
