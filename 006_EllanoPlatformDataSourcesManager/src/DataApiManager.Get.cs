/*
 * Executes a configured read (Select) data API and wraps its outcome in a SelectResponse, logging
 * the call when asked. Get first looks in DataApiList for a cached entry matching tenant, id,
 * names and parameter keys. On a hit it re-invokes the cached instance, rebuilding arguments
 * through BuildRequest when the values changed. On a miss it loads the DataApi definition and
 * either forwards it to the integrator manager, invokes its method by reflection and caches it, or
 * runs a report. A DataApiLog is filled along the way and saved in the finally block whenever
 * logging was switched on, errors included.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Xml.Serialization;
using Ellano.Core.Collections;
using Ellano.Core.Schemas;
using Ellano.Core.Types;
using Ellano.Dependency;
using Ellano.Platform.Core.Configurations;
using Ellano.Platform.Core.Data;
using Ellano.Platform.Core.Data.DomainWriter;
using Ellano.Platform.Analytics.Infos;
using Ellano.Platform.Analytics.Managers;
using Ellano.Platform.Analytics.Objects;
using Ellano.Platform.Analytics.Requests;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.DataSources.Objects;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.FileHandling.Requests;
using Ellano.Platform.Enums;
using Ellano.Platform.Managers;
using Ellano.Platform.Selectors.Requests;
using Ellano.Platform.Infos;
using Ellano.Collections.Queues;
using Ellano.Platform.Exports.Requests;
using Ellano.Platform.Exports.Managers;
using Ellano.Security.Principal;
using Ellano.Core;
using Ellano.Data;
using Ellano.Updates.Requests;
using Ellano.Updates.Managers;
using System.Text.Json.Serialization;
using Ellano.Platform.Integrations.Requests;
using Ellano.Platform.Integrations.Managers;

namespace Ellano.Platform.DataSources.Managers
{
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        #region "Api Log"

        #region ExecuteService

        /// <summary>
        /// Whatever the branch returns is read through dynamic, so it must expose Code, Message,
        /// Result, Errors, Status and TotalRecords. A missing identity returns an error before the
        /// try block, so that case is never logged.
        /// </summary>
        public SelectResponse Get(SelectRequest request, GetApiOptions options)
        {
            // Logging starts on for integration calls; otherwise an API with EnableLog or any
            // caught exception switches it on.
            bool logEnabled = false;
            bool isIntegration = options.IsIntegration;
            if (isIntegration) { logEnabled = true; }

            if (request.Identity == null)
            {
                return SelectResponse.CreateErrorResponse("417", "User Authentication Failed");
            }

            ActionRequest actionRequest = new ActionRequest { Identity = request.Identity };
            DataApiLog dataApiLog = new DataApiLog { RequestUrl = options.RequestUrl, RefId = options.RefId, DataApiLogId = options.DataApiLogId};
            try
            {
                dynamic result = null;

                // This request object is what every invoked method receives as its first argument.
                var incomingRequest = SelectRequest.FromRequest(request);

                 // A cached entry needs the same tenant and every identifying field. Parameter
                 // sets match by key sequence through SequenceEqual, so keys {a,b} and {b,a} are
                 // different entries. When options.Parameters is null, only entries whose stored
                 // Parameters is also null match.
                 Infos.DataApiOptions api = DataApiList.Where(a => a.GetOptions != null && a.RequestTypeId == (int)RequestType.Select && a.TenantId == request.Identity.TenantId).ToList().Where(a =>
                a.GetOptions.DataApiId == options.DataApiId &&
                a.GetOptions.PackageName == options.PackageName &&
                a.GetOptions.AppName == options.AppName &&
                a.GetOptions.ModuleName == options.ModuleName &&
                a.GetOptions.MethodName == options.MethodName &&
                a.GetOptions.HasIdValue == options.HasIdValue &&
                (options.Parameters != null ? (a.GetOptions.Parameters)?.Keys.SequenceEqual((options.Parameters).Keys) == true : a.GetOptions.Parameters == options.Parameters)).FirstOrDefault();

                #region build constructor

                if (api != null)
                {
                    if (api.EnableLog) { logEnabled = true; }

                    dataApiLog.DataApiId = api.DataApiId;
                    dataApiLog.ApiName = api.ApiName;
                    dataApiLog.StatusCode = (int)ResponseStatus.Success;
                    dataApiLog.RequestUrl = options.RequestUrl;
                    dataApiLog.ApiTypeId = api.ApiTypeId;
                    dataApiLog.RequestTypeId = options.RequestTypeId;

                    // Here parameters are compared as whole key/value pairs, so the cached
                    // argument list is reused only when the id value (for id-based entries) or
                    // every parameter value is unchanged. For example, a cached page=1 with a
                    // requested page=2 forces a rebuild.
                    bool sameParameters = !string.IsNullOrEmpty(api.GetOptions.IdValue) ? api.GetOptions.IdValue == options.IdValue : api.GetOptions.Parameters == null || api.GetOptions.Parameters.SequenceEqual(options.Parameters);
                    if (!sameParameters)
                    {
                        // The seed lists put the request and typeof(SelectRequest) first;
                        // BuildRequest appends the method's remaining parameters after them.
                        var apiRequest = new Requests.DataApiOptions { AliasNames = api.AliasNames, DataTypes = api.DataTypes, RequestParameters = new List<object> { incomingRequest }, ParamTypes = new List<Type> { typeof(SelectRequest) }, GetOptions = options };
                        var buildResponse = BuildRequest(incomingRequest, apiRequest);

                        if (buildResponse.Status == ResponseStatus.Fail)
                        {
                            return SelectResponse.CreateErrorResponse("417", "Invalid Parameters");
                        }

                        var requestData = buildResponse.Result;

                        // GetMethod with the exact parameter types picks the overload. The cached
                        // entry is then updated in place so the next identical call takes the fast
                        // path below.
                        result = api.Constructor.GetType().GetMethod(api.MethodFullName, requestData.ParamTypes.ToArray()).Invoke(api.Constructor, requestData.RequestParameters.ToArray());
                        api.ParamTypes = requestData.ParamTypes;
                        api.RequestParameters = requestData.RequestParameters;
                        api.GetOptions = options;
                    }
                    else
                    {
                        // Only slot 0 is swapped for the new request; the other arguments are the
                        // ones built on the previous call.
                        api.RequestParameters[0] = incomingRequest; 
                        api.ParamTypes[0] = typeof(SelectRequest);
                        result = api.Constructor.GetType().GetMethod(api.MethodFullName, api.ParamTypes.ToArray()).Invoke(api.Constructor, api.RequestParameters.ToArray());
                    }

                }
                else
                {
                    var parameters = options.Parameters;

                    SelectResponse<Infos.DataApi> dataApi = new SelectResponse<Infos.DataApi>();

                    // A non-zero DataApiId looks the definition up by id; otherwise it is found by
                    // names, parameters, request type and HasIdValue.
                    if (options.DataApiId != 0)
                        dataApi = GetDataApi(SelectRequest.FromRequest(request), options.DataApiId);
                    else
                        dataApi = GetDataApi(SelectRequest.FromRequest(request), options.PackageName, options.AppName, options.ModuleName, options.MethodName, parameters, options.RequestTypeId, options.HasIdValue);

                    if (dataApi.Result == null)
                    {
                        return SelectResponse.CreateErrorResponse(GetErrorCode(this.GetType().Name, MethodBase.GetCurrentMethod().Name, dataApi.Message), "DataApi Not Found");
                    }

                    if (dataApi.Result.EnableLog) { logEnabled = true; }
                    dataApiLog.DataApiId = dataApi.Result.DataApiId;
                    dataApiLog.RequestTypeId = dataApi.Result.RequestTypeId;
                    dataApiLog.ApiName = dataApi.Result.ApiName;
                    dataApiLog.TenantName = request.Identity.Name;
                    dataApiLog.StatusCode = (int)ResponseStatus.Success;
                    dataApiLog.ApiTypeId = dataApi.Result.ApiTypeId;
                    dataApiLog.RequestTypeId = options.RequestTypeId;


                    // Integration APIs are handed to the integrator manager, and its result is
                    // returned as a string. When this call already runs with IsIntegration set,
                    // the definition is executed here instead.
                    if (dataApi.Result.ApiTypeId == (int)ApiType.Integration && !options.IsIntegration)
                    {
                        var integratorManager = DependencyConfig.Resolve<IIntegratorManager>();
                        var executeService = new ExecuteService { GetOptions = options, DataApiInfo = dataApi.Result, RequestUrl = options.RequestUrl };

                        result = integratorManager.ExecuteIntegratorService(actionRequest, executeService);

                        var integrationResponse = new SelectResponse
                        {
                            Code = string.IsNullOrEmpty(result.Code) ? "0" : result.Code,
                            Message = result.Message,
                            Result = result.Result == null ? "" : result.Result.ToString(),
                            Errors = result.Errors,
                            Status = result.Status,
                            TotalRecords = result.TotalRecords
                        };

                        return integrationResponse;
                    }

                    // MappingJson, when present, becomes the alias map BuildRequest uses to rename
                    // fields.
                    Dictionary<string, object> aliasNames = string.IsNullOrEmpty(dataApi.Result.MappingJson) ? null :
JsonSerializer.Deserialize(dataApi.Result.MappingJson, typeof(Dictionary<string, object>)) as Dictionary<string, object>;

                    if (dataApi.Result.ExecutionTypeId == (int)ExecutionType.Method)
                    {
                        // SystemName is resolved as a type and instantiated with its parameterless
                        // constructor; this instance is what gets cached as Constructor.
                        Type managerType = Type.GetType(dataApi.Result.SystemName);
                        object instance = Activator.CreateInstance(managerType);
                        List<object> requestParameters = new List<object> { incomingRequest };
                        List<Type> paramTypes = new List<Type> { typeof(SelectRequest) };
                        // ParamTypes holds the JSON map of parameter name to type name that
                        // BuildRequest walks.
                        var dataTypes = JsonSerializer.Deserialize(dataApi.Result.ParamTypes, typeof(Dictionary<string, string>)) as Dictionary<string, string>;
                        var requestData = new Requests.DataApiOptions { AliasNames = aliasNames, DataTypes = dataTypes, RequestParameters = requestParameters, GetOptions = options, ParamTypes = paramTypes };

                        var responseData = BuildRequest(incomingRequest, requestData);

                        if (responseData.Status == ResponseStatus.Fail)
                        {
                            return SelectResponse.CreateErrorResponse("417", "Invalid Parameters");
                        }

                        Infos.DataApiOptions apiOptions = responseData.Result;

                        result = instance.GetType().GetMethod(dataApi.Result.MethodFullName, apiOptions.ParamTypes.ToArray()).Invoke(instance, apiOptions.RequestParameters.ToArray());
                        apiOptions.MethodFullName = dataApi.Result.MethodFullName;
                        apiOptions.RequestTypeId = options.RequestTypeId;
                        apiOptions.TenantId = request.Identity.TenantId;
                        apiOptions.ApiName = dataApi.Result.ApiName;
                        apiOptions.EnableLog = dataApi.Result.EnableLog;
                        apiOptions.ApiTypeId = dataApi.Result.ApiTypeId;
                        apiOptions.DataApiId = dataApi.Result.DataApiId;
                        apiOptions.AliasNames = aliasNames;
                        apiOptions.DataTypes = dataTypes;
                        // paramTypes is the same list BuildRequest appended to, so the cached
                        // entry keeps the full method signature.
                        apiOptions.ParamTypes = paramTypes;
                        apiOptions.Constructor = instance;

                        // Integration calls are not cached. Other entries stay in DataApiList
                        // until ResetStaticVariable replaces the list.
                        if (!options.IsIntegration) { DataApiList.Add(apiOptions); }
                    }
                    else if (dataApi.Result.ExecutionTypeId == (int)ExecutionType.Report)
                    {
                        string staticFilter = string.Empty;
                        List<Parameter> filterParameters = new List<Parameter>();

                        // A caller-supplied StaticFilter is used as is; otherwise the stored
                        // filter gets each parameter replaced by a numbered placeholder.
                        if (!string.IsNullOrEmpty(options.StaticFilter))
                        {
                            staticFilter = options.StaticFilter;
                        }
                        else
                        {
                            staticFilter = dataApi.Result.StaticFilter;
                            // A blank stored filter becomes null, which skips the substitution
                            // loop.
                            if (string.IsNullOrWhiteSpace(staticFilter)){staticFilter = null;}
                            if (options.Parameters != null && staticFilter != null)
                            {
                                foreach (KeyValuePair<string, object> keyValuePair in options.Parameters)
                                {
                                    string name = "p" + filterParameters.Count;
                                    // Quoted tokens are replaced first, so their quotes go too.
                                    // For example, "Id = '{id}' AND Page = {page}" with id=5,
                                    // page=2 becomes "Id = @p0 AND Page = @p1", with p0="5" and
                                    // p1="2".
                                    staticFilter = staticFilter.Replace("'{" + keyValuePair.Key + "}'", "@" + name).Replace("{" + keyValuePair.Key + "}", "@" + name);
                                    filterParameters.Add(new Parameter(name, keyValuePair.Value.ToString()) { Untyped = true });
                                }
                            }
                        }
                        var reportManager = DependencyConfig.Resolve<IReportManager>();

                        // A report API's IdValue holds the report id; non-numeric text makes
                        // Convert.ToInt64 throw, which the catch block turns into an error
                        // response.
                        var reportViewer = new ReportViewer { ReportId = Convert.ToInt64(dataApi.Result.IdValue), StaticFilter = staticFilter, Parameters = filterParameters };
                        if (string.IsNullOrEmpty(options.ReturnType)) options.ReturnType = "JSONarray";
                        var incomingReports = reportManager.GetReport(incomingRequest, reportViewer.ReportId);

                        // Reports with this DataSourceId go through GetTableData and return
                        // directly. Result.Data is stringified instead of passing through
                        // _GetSerializedData.
                        if(incomingReports.Result.DataSourceId == 2)
                        {
                            result = reportManager.GetTableData(actionRequest, reportViewer);
                            var tableResponse = new SelectResponse
                            {
                                Code = string.IsNullOrEmpty(result.Code) ? "0" : result.Code,
                                Message = result.Message,
                                Result = result.Result == null ? "" : result.Result.Data.ToString(),
                                Errors = result.Errors,
                                Status = result.Status,
                                TotalRecords = result.TotalRecords
                            };

                            if (tableResponse.Status == ResponseStatus.Fail)
                            {
                                dataApiLog.StatusCode = (int)ResponseStatus.Error;
                            }

                            if (logEnabled)
                            {
                                dataApiLog.ResponseObject = tableResponse.Result;
                            }

                            return tableResponse;
                        }
                        else
                        {
                            var resultJson = reportManager.GetReportjson(incomingRequest, reportViewer.ReportId, reportViewer.StaticFilter, options.ReturnType, reportViewer.Parameters);

                            result = resultJson;
                        }       
                    }
                }
                #endregion

                // This wrap is shared by the method, cached and JSON report paths; Code defaults
                // to "0" when empty, and a null Result becomes an empty string.
                var selectResponse = new SelectResponse
                {
                    Code = string.IsNullOrEmpty(result.Code) ? "0" : result.Code,
                    Message = result.Message,
                    Result = result.Result == null ? "" : _GetSerializedData(result.Result),
                    Errors = result.Errors,
                    Status = result.Status,
                    TotalRecords = result.TotalRecords
                };

                // A failed status marks the log as an error even though no exception occurred.
                if (selectResponse.Status == ResponseStatus.Fail)
                {
                    dataApiLog.StatusCode = (int)ResponseStatus.Error;
                }

                if (logEnabled)
                {
                    dataApiLog.ResponseObject = selectResponse.Result;
                }

                return selectResponse;
            }
            catch (Exception exception)
            {
                // Integration calls rethrow so the outer caller handles the exception; all other
                // calls log it and return an error response.
                if (isIntegration) { throw; }
                logEnabled = true;
                // The inner exception is preferred because reflection's Invoke wraps exceptions
                // from the target method in TargetInvocationException.
                var exceptionMessage = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                dataApiLog.ExceptionMessage = exceptionMessage;
                dataApiLog.StackTrace = exception.InnerException == null ? exception.StackTrace : exception.InnerException.StackTrace;
                dataApiLog.InnerException = exception.InnerException == null ? "" : exception.InnerException.Message;
                dataApiLog.ErrorCode = GetErrorCode(this.GetType().Name, MethodBase.GetCurrentMethod().Name, exception.Message);
                dataApiLog.StatusCode = (int)ResponseStatus.Error;
                return SelectResponse.CreateErrorResponse(GetErrorCode(this.GetType().Name, MethodBase.GetCurrentMethod().Name, exceptionMessage), exceptionMessage);
            }
            finally
            {
                // The finally block runs after every return inside the try, including the
                // table-report and integration returns, so those calls are logged too.
                if (logEnabled) { SaveDataApiLog(actionRequest, dataApiLog);}
            }
        }

        #endregion

        #endregion
    }
}
