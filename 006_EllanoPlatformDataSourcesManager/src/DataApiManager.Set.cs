/*
 * Runs a configured data API "set" (write) request for the caller's tenant and always returns an
 * ActionResponse, never throwing to the caller. Set first reuses a matching entry cached in
 * DataApiList and invokes its stored instance by reflection. Otherwise it loads the API definition
 * and, by its type, hands off to the integrator, invokes a manager method (then caches it), runs a
 * report, or saves a dynamic form. A DataApiLog is filled in along the way and written in the
 * finally block only when logging ends up enabled.
 */
using Ellano.Platform.Data;
using Ellano.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Text.Json;
using System.Reflection;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.Replication.Requests;
using Ellano.Platform.Replication.Managers;
using Ellano.Dependency;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.Types;
using Ellano.Platform.Replication.Infos;
using Ellano.Platform.Forms.Managers;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Forms.Requests;
using Ellano.Platform.Integrations.Requests;
using Ellano.Platform.Integrations.Managers;
using Ellano.Resources;
using Ellano.Security.Principal;
using Ellano.Platform.Analytics.Managers;
using Ellano.Platform.Analytics.Requests;
using Ellano.Platform.Integrations.Infos;
using Ellano.Platform.Managers;

namespace Ellano.Platform.DataSources.Managers
{
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        /// <summary>
        /// Unwrapped results are returned from the integration and report paths; the cached, method
        /// and form paths serialize Result to a JSON string. Failures come back as error responses,
        /// using code "417" for validation failures.
        /// </summary>
        public ActionResponse Set(ActionRequest request, SetApiOptions options)
        {
            if (request.Identity == null)
            {
                return ActionResponse.CreateErrorResponse("417", "User Authentication Failed");
            }
                // logEnabled starts false and is switched on by an integration request, an API
                // with EnableLog, the form save path or an exception. The finally block reads it,
                // so early returns inside the try are also logged when it is already true.
                bool logEnabled = false;
                bool isOrm = false;
                bool isIntegration = options.IsIntegration;
                if (isIntegration) logEnabled = true;

                // Built before the try so the catch and finally blocks can fill in and save it.
                // RequestObject prefers Data over ListData, and Parameters becomes an empty string
                // rather than null when absent.
                DataApiLog dataApiLog = new DataApiLog
                {
                    RequestUrl = options.RequestUrl,
                    RequestObject = options.Data != null ? System.Text.Json.JsonSerializer.Serialize(options.Data) : (options.ListData != null ? System.Text.Json.JsonSerializer.Serialize(options.ListData) : null),
                    IdValue = options.IdValue,
                    Parameters = options.Parameters == null ? "" : System.Text.Json.JsonSerializer.Serialize(options.Parameters),
                    RefId = options.RefId,
                    DataApiLogId = options.DataApiLogId,
                    RemotePkId = options.RemotePkId
                };
                try
                {
                    dynamic restApiResponse = null;
                    Infos.DataApiOptions compiledApiOptions = null;
                    // The request identity is reused unless it is null, in which case an empty
                    // identity with id 0 stands in.
                    var identity = request.Identity == null ? new AppIdentity("", 0) : request.Identity;
                    var sreq = SelectRequest.FromRequest(request);
                    var formManager = DependencyConfig.Resolve<IFormManager>();
                    // A named source replaces SourceId on the caller's own identity object, so
                    // every later call in this method, and whatever the caller does with the
                    // request afterwards, runs against that source.
                    if (!String.IsNullOrEmpty(options.SourceName))
                    {
                        var sourceManager = DependencyConfig.Resolve<ISourceManager>();
                        var sourceResult = sourceManager.GetSource(SelectRequest.FromRequest(request), options.SourceName);
                        if (sourceResult.Result == null)
                        {
                            return ActionResponse.CreateErrorResponse("417", "Source not found");
                        }
                        request.Identity.SourceId = sourceResult.Result.SourceId;
                    }
                    // For "savedynform", IdValue carries the form id and the primary key found in
                    // the submitted data becomes the log's RefId. Setting isOrm also makes the
                    // final step record the saved key as PkId.
                    if (options.MethodName == "savedynform")
                    {
                        isOrm = true;
                        var formId = Convert.ToInt64(options.IdValue);
                        if (formId == 0)
                        {
                            return ActionResponse.CreateErrorResponse("417", "Form Not Found !");
                        }
                        var form = formManager.GetForm(SelectRequest.FromRequest(request), formId).Result;
                        if (form == null)
                        {
                            return ActionResponse.CreateErrorResponse("417", "Form Not Found !");
                        }
                        var primaryKeyColumn = form.PrimaryKeyColumn;
                        IDictionary<string, object> data = options.Data;
                        if (data.ContainsKey(primaryKeyColumn))
                        {
                            // If the key value is not numeric, TryParse leaves id at 0. For
                            // example, with PrimaryKeyColumn "OrderId", {"OrderId": "42"} gives
                            // RefId 42, while "new" gives 0.
                            long id = 0;
                            var value = data[form.PrimaryKeyColumn].ToString();
                            long.TryParse(value, out id);
                            dataApiLog.RefId = id;
                        }

                    }
                    // Cache lookup: entries need SetOptions, the same RequestTypeId and the
                    // caller's tenant. They must then match DataApiId, package, app, module and
                    // method names. Parameter keys are compared in order, so cached keys [a, b] do
                    // not match a request with [b, a]. A request without Parameters matches only
                    // entries without Parameters.
                    var api = DataApiList.Where(a => a.SetOptions != null && a.RequestTypeId == options.RequestTypeId && a.TenantId == request.Identity.TenantId).ToList().Where(a => ((a.SetOptions == null) ? (a.SetOptions == options) : (((a.SetOptions.DataApiId == options.DataApiId) && (a.SetOptions.PackageName == options.PackageName) && (a.SetOptions.AppName == options.AppName) && (a.SetOptions.ModuleName == options.ModuleName) && (a.SetOptions.MethodName == options.MethodName) && ((options.Parameters != null) ? (a.SetOptions.Parameters?.Keys.SequenceEqual(options.Parameters.Keys) == true) : (a.SetOptions.Parameters == options.Parameters)))))).FirstOrDefault();
                    //Check data api options are not null.
                    if (api != null)
                    {

                        // EnableLog can turn logging on but never off, so an integration request
                        // stays logged.
                        if (api.EnableLog) logEnabled = true;

                        dataApiLog.DataApiId = api.DataApiId;
                        dataApiLog.ApiName = api.ApiName;
                        dataApiLog.StatusCode = (int)ResponseStatus.Success;
                        dataApiLog.RequestUrl = options.RequestUrl;
                        dataApiLog.ApiTypeId = api.ApiTypeId;
                        dataApiLog.RequestTypeId = options.RequestTypeId;

                        //Call methods
                        var apiRequest = new Requests.DataApiOptions
                        {
                            RequestParameters = new List<object>() { request },
                            ParamTypes = new List<Type>() { typeof(ActionRequest) },
                            SetOptions = options,
                            AliasNames = api.AliasNames,
                            DataTypes = api.DataTypes
                        };

                        //*********Code for Update Request at same Request********
                        var compiledApiParameters = BuildRequest(sreq, apiRequest);
                        if (compiledApiParameters.Status == ResponseStatus.Error)
                        {
                            return ActionResponse.CreateErrorResponse("417", "Invalid Parameters");
                        }

                        compiledApiOptions = compiledApiParameters.Result;
                        // GetMethod picks the overload whose parameter types exactly match the
                        // compiled ParamTypes. If none matches it returns null, and the resulting
                        // exception is handled by the catch block. Invoke wraps exceptions thrown
                        // by the target in a TargetInvocationException, which is why the catch
                        // reads InnerException.
                        restApiResponse = api.Constructor.GetType().GetMethod(api.MethodFullName, compiledApiOptions.ParamTypes.ToArray()).Invoke(api.Constructor, compiledApiOptions.RequestParameters.ToArray());
                        // The shared cache entry is overwritten with this call's compiled
                        // parameters and options, so it always holds the values from the most
                        // recent request that matched it.
                        api.ParamTypes = compiledApiOptions.ParamTypes;
                        api.RequestParameters = compiledApiOptions.RequestParameters;
                        api.SetOptions = options;
                    }
                    else
                    {
                        var dataApiResponse = new SelectResponse<Infos.DataApi>();

                        // A nonzero DataApiId takes precedence. Otherwise the definition is looked
                        // up by name, parameters, request type and whether an id value was
                        // supplied.
                        if (options.DataApiId != 0)
                            dataApiResponse = GetDataApi(sreq, options.DataApiId);
                        else
                            dataApiResponse = GetDataApi(sreq, options.PackageName, options.AppName, options.ModuleName, options.MethodName, options.Parameters, options.RequestTypeId, options.HasIdValue);

                        if (dataApiResponse.Result == null)
                        {
                            // The error code is derived from this class and method name plus the
                            // lookup message, while the text shown to the caller is fixed.
                            return ActionResponse.CreateErrorResponse(GetErrorCode(GetType().Name, MethodInfo.GetCurrentMethod().Name, dataApiResponse.Message), "DataApi Not Found");
                        }
                        if (dataApiResponse.Result.EnableLog) logEnabled = true;
                        dataApiLog.DataApiId = dataApiResponse.Result.DataApiId;
                        dataApiLog.ApiName = dataApiResponse.Result.ApiName;
                        dataApiLog.StatusCode = (int)ResponseStatus.Success;
                        dataApiLog.RequestObject = options.Data != null ? System.Text.Json.JsonSerializer.Serialize(options.Data) : (options.ListData != null ? System.Text.Json.JsonSerializer.Serialize(options.ListData) : null);
                        dataApiLog.ApiTypeId = dataApiResponse.Result.ApiTypeId;
                        dataApiLog.RequestTypeId = options.RequestTypeId;

                        // Only requests not already flagged as integration are handed to the
                        // integrator. Flagged ones fall through to the execution type handling
                        // below.
                        if (dataApiResponse.Result.ApiTypeId == (int)ApiType.Integration && !options.IsIntegration)//Integration Api
                        {
                            var integrator = DependencyConfig.Resolve<IIntegratorManager>();
                            var parameter = new ExecuteService
                            {
                                SetOptions = options,
                                DataApiInfo = dataApiResponse.Result,
                                RequestUrl = options.RequestUrl
                            };
                            restApiResponse = integrator.ExecuteIntegratorService(request, parameter);
                            dataApiLog.ResponseObject = System.Text.Json.JsonSerializer.Serialize(restApiResponse);
                            // The integrator's response is returned as is, without the JSON
                            // wrapping applied at the end. The finally block still saves the log
                            // if the API enables it.
                            return restApiResponse;
                        }

                        var fromUrl = dataApiResponse.Result.FromUrl;
                        // MappingJson supplies alias names as a string-to-object dictionary; an
                        // empty mapping leaves aliasNames null.
                        var aliasNames = string.IsNullOrEmpty(dataApiResponse.Result.MappingJson) ? null : System.Text.Json.JsonSerializer.Deserialize(dataApiResponse.Result.MappingJson, typeof(Dictionary<string, object>)) as Dictionary<string, object>;
                        if (dataApiResponse.Result.ExecutionTypeId == (int)ExecutionType.Method) //Call Back
                        {
                            //****Code For Update Request *********//
                            Type managerType = Type.GetType(dataApiResponse.Result.SystemName);
                            object manager = Activator.CreateInstance(managerType);
                            var reqParams = new List<object>() { request };
                            var paramTypes = new List<Type>() { typeof(ActionRequest) };
                            // ParamTypes JSON is read as a name-to-type-name dictionary and passed
                            // to BuildRequest with the alias names to shape the invocation
                            // arguments.
                            var dataTypes = System.Text.Json.JsonSerializer.Deserialize(dataApiResponse.Result.ParamTypes, typeof(Dictionary<string, string>));

                            var apiRequest = new Requests.DataApiOptions
                            {
                                AliasNames = aliasNames,
                                DataTypes = dataTypes,
                                RequestParameters = reqParams,
                                SetOptions = options,
                                ParamTypes = paramTypes
                            };
                            var compiledApiParameters = BuildRequest(sreq, apiRequest);
                            if (compiledApiParameters.Status == ResponseStatus.Error)
                            {
                                return ActionResponse.CreateErrorResponse("417", "Invalid Parameters");
                            }
                            //*********End Here*******

                            var newApiOptions = compiledApiParameters.Result;
                            restApiResponse = manager.GetType().GetMethod(dataApiResponse.Result.MethodFullName, newApiOptions.ParamTypes.ToArray()).Invoke(manager, newApiOptions.RequestParameters.ToArray());
                            // These fields make the compiled options usable as a cache entry for
                            // the lookup above, including the instance to invoke, so the next
                            // matching request skips the definition lookup.
                            newApiOptions.MethodFullName = dataApiResponse.Result.MethodFullName;
                            newApiOptions.RequestTypeId = options.RequestTypeId;
                            newApiOptions.TenantId = request.Identity.TenantId;
                            newApiOptions.ApiName = dataApiResponse.Result.ApiName;
                            newApiOptions.EnableLog = dataApiResponse.Result.EnableLog;
                            newApiOptions.ApiTypeId = dataApiResponse.Result.ApiTypeId;
                            newApiOptions.DataApiId = dataApiResponse.Result.DataApiId;
                            newApiOptions.AliasNames = aliasNames;
                            newApiOptions.DataTypes = dataTypes;
                            newApiOptions.ParamTypes = paramTypes;
                            newApiOptions.Constructor = manager;
                            // Integration requests are executed but never cached.
                            if (!options.IsIntegration) DataApiList.Add(newApiOptions);
                        }
                        else if (dataApiResponse.Result.ExecutionTypeId == (int)ExecutionType.Report) //Live URL
                        {
                            // A caller-supplied StaticFilter is used verbatim. Otherwise
                            // placeholders in the stored filter are replaced with numbered
                            // SQL-style parameters.
                            var staticFilter = string.Empty;
                            var filterParameters = new List<Parameter>();

                            if (!string.IsNullOrEmpty(options.StaticFilter))
                            {
                                staticFilter = options.StaticFilter;
                            }
                            else
                            {
                                staticFilter = dataApiResponse.Result.StaticFilter;
                                if (options.Data != null && staticFilter != null)
                                {
                                    foreach (var field in options.Data)
                                    {
                                        // Names come from the running count, so they stay unique
                                        // across both loops. For example, filter "Status =
                                        // '[Status]' AND Region = {Region}" with Data {Status:
                                        // "Open"} and Parameters {Region: "N"} becomes "Status =
                                        // @p0 AND Region = @p1" with p0 = "Open" and p1 = "N".
                                        var name = "p" + filterParameters.Count;
                                        // The quoted form is replaced first so the surrounding
                                        // quotes are dropped along with the placeholder. A
                                        // parameter is added for every field even if the filter
                                        // never mentions it.
                                        staticFilter = staticFilter.Replace("'[" + field.Key + "]'", "@" + name).Replace("[" + field.Key + "]", "@" + name);
                                        filterParameters.Add(new Parameter(name, field.Value.ToString()) { Untyped = true });
                                    }
                                }
                                if (options.Parameters != null && staticFilter != null)
                                {
                                    foreach (var parameter in options.Parameters)
                                    {
                                        var name = "p" + filterParameters.Count;
                                        // Curly-brace placeholders take their values from
                                        // options.Parameters, while square brackets take them from
                                        // Data.
                                        staticFilter = staticFilter.Replace("'{" + parameter.Key + "}'", "@" + name).Replace("{" + parameter.Key + "}", "@" + name);
                                        filterParameters.Add(new Parameter(name, parameter.Value.ToString()) { Untyped = true });
                                    }
                                }

                            }

                            var reportManager = DependencyConfig.Resolve<IReportManager>();
                            // The stored IdValue is the report id for this execution type.
                            ReportViewer reportviewer = new ReportViewer { ReportId = Convert.ToInt64(dataApiResponse.Result.IdValue), StaticFilter = staticFilter, Parameters = filterParameters };

                            // The default return type is written back into the caller's options
                            // object.
                            if (string.IsNullOrEmpty(options.ReturnType)) options.ReturnType = "JSONarray";

                            restApiResponse = reportManager.GetReportjson(sreq, reportviewer.ReportId, reportviewer.StaticFilter, options.ReturnType, reportviewer.Parameters);

                            // The report result is passed back without JSON serialization; only an
                            // empty code is normalized to "0".
                            return new ActionResponse { Code = string.IsNullOrEmpty(restApiResponse.Code) ? "0" : restApiResponse.Code, Message = restApiResponse.Message, Result = restApiResponse.Result, Errors = restApiResponse.Errors, Status = restApiResponse.Status };
                        }
                        else if (dataApiResponse.Result.ExecutionTypeId == (int)ExecutionType.Form) //ORM
                        {
                            // With no submitted data, an empty ExpandoObject is saved. The stored
                            // IdValue is the target form id.
                            dynamic formInfoData = options.Data ?? new ExpandoObject();
                            var formId = Convert.ToInt64(dataApiResponse.Result.IdValue);
                            if (aliasNames != null)
                            {
                                var aliasdata = string.IsNullOrEmpty(dataApiResponse.Result.MappingJson) ? null : System.Text.Json.JsonSerializer.Deserialize(dataApiResponse.Result.MappingJson, typeof(Dictionary<string, object>)) as Dictionary<string, object>;
                                var inputData = options.Data;
                                var providerManager = DependencyConfig.Resolve<IProviderManager>();
                                // When a mapping exists, the input is translated through it into
                                // the form's shape. On failure the comparison response itself is
                                // returned and recorded in the log as an error.
                                var formInfo = providerManager.CompareJson(inputData, aliasNames, aliasdata);
                                if (formInfo.Status == ResponseStatus.Success)
                                    formInfoData = System.Text.Json.JsonSerializer.Deserialize(formInfo.Result.ToString(), typeof(ExpandoObject));
                                else
                                {
                                    dataApiLog.ResponseObject = System.Text.Json.JsonSerializer.Serialize(formInfo);
                                    dataApiLog.StatusCode = (int)ResponseStatus.Error;
                                    dataApiLog.ExceptionMessage = formInfo.Message;
                                    return formInfo;
                                }
                            }
                            //Form Save
                            restApiResponse = formManager.SaveDynForm(request, formId, formInfoData);

                            // Form saves are always logged, and the saved record's key from the
                            // result becomes PkId.
                            logEnabled = true;
                            dataApiLog.PkId = (restApiResponse.Result == null) ? 0 : restApiResponse.Result;
                        }
                    }
                    // Shared by the cached-entry, method and form paths. Result becomes a JSON
                    // string, while a null Result stays null and an empty Code becomes "0".
                    var response = new ActionResponse
                    {
                        Code = string.IsNullOrEmpty(restApiResponse.Code) ? "0" : restApiResponse.Code,
                        Message = restApiResponse.Message,
                        Result = restApiResponse.Result == null ? null : JsonSerializer.Serialize(restApiResponse.Result),
                        Errors = restApiResponse.Errors,
                        Status = restApiResponse.Status,
                        TotalRecords = restApiResponse.TotalRecords
                    };

                    // StatusCode was set to success when the API was resolved, so an error
                    // response has to downgrade it here.
                    if (response.Status == ResponseStatus.Error) dataApiLog.StatusCode = (int)ResponseStatus.Error;
                    if (logEnabled)
                    {
                        dataApiLog.ResponseObject = JsonSerializer.Serialize(response);
                    }
                    if (isOrm)
                    {
                        dataApiLog.PkId = (restApiResponse.Result == null) ? 0 : restApiResponse.Result;
                    }
                    return response;
                }
                catch (Exception e)
                {
                    // Any failure rolls back the request's transaction, and the log is always
                    // written. The message and stack trace come from the inner exception when
                    // there is one, which is where reflection invocation puts the real cause.
                    request.RollbackTransaction();
                    logEnabled = true;
                    var errorMessage = e.InnerException == null ? e.Message : e.InnerException.Message;
                    dataApiLog.ExceptionMessage = errorMessage;
                    dataApiLog.StackTrace = e.InnerException == null ? e.StackTrace : e.InnerException.StackTrace;
                    dataApiLog.InnerException = e.InnerException == null ? "" : e.InnerException.Message;
                    dataApiLog.ErrorCode = GetErrorCode(GetType().Name, MethodInfo.GetCurrentMethod().Name, e.Message);
                    dataApiLog.StatusCode = (int)ResponseStatus.Error;
                    // The code combines class, method and message, as in the not-found case, and
                    // the caller sees the inner message.
                    return ActionResponse.CreateErrorResponse(GetErrorCode(GetType().Name, MethodInfo.GetCurrentMethod().Name, errorMessage), errorMessage);
                }
                finally
                {

                    // Runs after every return inside the try, including early validation failures
                    // and the catch block.
                    if (logEnabled)
                        SaveDataApiLog(request, dataApiLog);
                }
            
        }

    }
}
