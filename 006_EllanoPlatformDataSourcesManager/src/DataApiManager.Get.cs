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
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.DataSources.Objects;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.FileHandling.Requests;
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

        public SelectResponse Get(SelectRequest request, GetApiOptions options)
        {
            SelectResponse response;
            bool oLogEnabledx = false;
            bool bIsIntegration = options.IsIntegration;
            if (bIsIntegration) { oLogEnabledx = true; }

            if (request.Identity == null)
            {
                response = SelectResponse.CreateErrorResponse("417", "User Authentication Failed");
                return response;
            }

            ActionRequest request1 = new ActionRequest { Identity = request.Identity };
            DataApiLog oDataApiLogRequest = new DataApiLog { RequestUrl = options.RequestUrl, RefId = options.RefId, DataApiLogId = options.DataApiLogId};
            try
            {
                dynamic resultx = null;

                var incomingRequest = SelectRequest.FromRequest(request);

                 Infos.DataApiOptions option = DataApiList.Where(a => a.GetOptions != null && a.RequestTypeId == 2 && a.TenantId == request.Identity.TenantId).ToList().Where(a =>
                a.GetOptions.DataApiId == options.DataApiId &&
                a.GetOptions.PackageName == options.PackageName &&
                a.GetOptions.AppName == options.AppName &&
                a.GetOptions.ModuleName == options.ModuleName &&
                a.GetOptions.MethodName == options.MethodName &&
                a.GetOptions.HasIdValue == options.HasIdValue &&
                (options.Parameters != null ? (a.GetOptions.Parameters)?.Keys.SequenceEqual((options.Parameters).Keys) == true : a.GetOptions.Parameters == options.Parameters)).FirstOrDefault();

                #region build constructor

                if (option != null)
                {
                    if (option.EnableLog) { oLogEnabledx = true; }

                    oDataApiLogRequest.DataApiId = option.DataApiId;
                    oDataApiLogRequest.ApiName = option.ApiName;
                    oDataApiLogRequest.StatusCode = 0;
                    oDataApiLogRequest.RequestUrl = options.RequestUrl;
                    oDataApiLogRequest.ApiTypeId = option.ApiTypeId;
                    oDataApiLogRequest.RequestTypeId = options.RequestTypeId;

                    bool equalArray = !string.IsNullOrEmpty(option.GetOptions.IdValue) ? option.GetOptions.IdValue == options.IdValue : option.GetOptions.Parameters == null || option.GetOptions.Parameters.SequenceEqual(options.Parameters);
                    if (!equalArray)
                    {
                        var requestDatax = new Requests.DataApiOptions { AliasNames = option.AliasNames, DataTypes = option.DataTypes, RequestParameters = new List<object> { incomingRequest }, ParamTypes = new List<Type> { typeof(SelectRequest) }, GetOptions = options };
                        var response1 = BuildRequest(incomingRequest, requestDatax);

                        if (response1.Status == ResponseStatus.Fail)
                        {
                            response = SelectResponse.CreateErrorResponse("417", "Invalid Parameters");
                            return response;
                        }

                        var requestData = response1.Result;

                        resultx = option.Constructor.GetType().GetMethod(option.MethodFullName, requestData.ParamTypes.ToArray()).Invoke(option.Constructor, requestData.RequestParameters.ToArray());
                        option.ParamTypes = requestData.ParamTypes;
                        option.RequestParameters = requestData.RequestParameters;
                        option.GetOptions = options;
                    }
                    else
                    {
                        option.RequestParameters[0] = incomingRequest; 
                        option.ParamTypes[0] = typeof(SelectRequest);
                        resultx = option.Constructor.GetType().GetMethod(option.MethodFullName, option.ParamTypes.ToArray()).Invoke(option.Constructor, option.RequestParameters.ToArray());
                    }

                }
                else
                {
                    var parameters = options.Parameters;

                    SelectResponse<Infos.DataApi> dataApi = new SelectResponse<Infos.DataApi>();

                    if (options.DataApiId != 0)
                        dataApi = GetDataApi(SelectRequest.FromRequest(request), options.DataApiId);
                    else
                        dataApi = GetDataApi(SelectRequest.FromRequest(request), options.PackageName, options.AppName, options.ModuleName, options.MethodName, parameters, options.RequestTypeId, options.HasIdValue);

                    if (dataApi.Result == null)
                    {
                        response = SelectResponse.CreateErrorResponse(GetErrorCode(this.GetType().Name, MethodBase.GetCurrentMethod().Name, dataApi.Message), "DataApi Not Found");
                        return response;
                    }

                    if (dataApi.Result.EnableLog) { oLogEnabledx = true; }
                    oDataApiLogRequest.DataApiId = dataApi.Result.DataApiId;
                    oDataApiLogRequest.RequestTypeId = dataApi.Result.RequestTypeId;
                    oDataApiLogRequest.ApiName = dataApi.Result.ApiName;
                    oDataApiLogRequest.TenantName = request.Identity.Name;
                    oDataApiLogRequest.StatusCode = 0;
                    oDataApiLogRequest.ApiTypeId = dataApi.Result.ApiTypeId;
                    oDataApiLogRequest.RequestTypeId = options.RequestTypeId;


                    if (dataApi.Result.ApiTypeId == 2 && !options.IsIntegration)
                    {
                        var oIntegratorManager = DependencyConfig.Resolve<IIntegratorManager>();
                        var oExecuteService = new ExecuteService { GetOptions = options, DataApiInfo = dataApi.Result, RequestUrl = options.RequestUrl };

                        resultx = oIntegratorManager.ExecuteIntegratorService(request1, oExecuteService);

                        var integrationResponse = new SelectResponse
                        {
                            Code = string.IsNullOrEmpty(resultx.Code) ? "0" : resultx.Code,
                            Message = resultx.Message,
                            Result = resultx.Result == null ? "" : resultx.Result.ToString(),
                            Errors = resultx.Errors,
                            Status = resultx.Status,
                            TotalRecords = resultx.TotalRecords
                        };

                        return integrationResponse;
                    }

                    Dictionary<string, object> aliasNames = string.IsNullOrEmpty(dataApi.Result.MappingJson) ? null as Dictionary<string, object> : JsonSerializer.Deserialize(dataApi.Result.MappingJson, typeof(Dictionary<string, object>)) as Dictionary<string, object>;

                    if (dataApi.Result.ExecutionTypeId == 1)
                    {
                        Type type1 = Type.GetType(dataApi.Result.SystemName);
                        object instance = Activator.CreateInstance(type1);
                        List<object> requestParameters = new List<object> { incomingRequest };
                        List<Type> paramTypes = new List<Type> { typeof(SelectRequest) };
                        var x = JsonSerializer.Deserialize(dataApi.Result.ParamTypes, typeof(Dictionary<string, string>));
                        var dataTypes = x as Dictionary<string, string>;
                        var requestData = new Requests.DataApiOptions { AliasNames = aliasNames, DataTypes = dataTypes, RequestParameters = requestParameters, GetOptions = options, ParamTypes = paramTypes };

                        var responseData = BuildRequest(incomingRequest, requestData);

                        if (responseData.Status == ResponseStatus.Fail)
                        {
                            response = SelectResponse.CreateErrorResponse("417", "Invalid Parameters");
                            return response;
                        }

                        Infos.DataApiOptions requestData1 = responseData.Result;

                        resultx = instance.GetType().GetMethod(dataApi.Result.MethodFullName, requestData1.ParamTypes.ToArray()).Invoke(instance, requestData1.RequestParameters.ToArray());
                        requestData1.MethodFullName = dataApi.Result.MethodFullName;
                        requestData1.RequestTypeId = options.RequestTypeId;
                        requestData1.TenantId = request.Identity.TenantId;
                        requestData1.ApiName = dataApi.Result.ApiName;
                        requestData1.EnableLog = dataApi.Result.EnableLog;
                        requestData1.ApiTypeId = dataApi.Result.ApiTypeId;
                        requestData1.DataApiId = dataApi.Result.DataApiId;
                        requestData1.AliasNames = aliasNames;
                        requestData1.DataTypes = dataTypes;
                        requestData1.ParamTypes = paramTypes;
                        requestData1.Constructor = instance;

                        if (!options.IsIntegration) { DataApiList.Add(requestData1); }
                    }
                    else if (dataApi.Result.ExecutionTypeId == 2)
                    {
                        string staticFilter = string.Empty;
                        List<Parameter> filterParameters = new List<Parameter>();

                        if (!string.IsNullOrEmpty(options.StaticFilter))
                        {
                            staticFilter = options.StaticFilter;
                        }
                        else
                        {
                            staticFilter = dataApi.Result.StaticFilter;
                            if (string.IsNullOrWhiteSpace(staticFilter)){staticFilter = null;}
                            if (options.Parameters != null && staticFilter != null)
                            {
                                foreach (KeyValuePair<string, object> keyValuePair in options.Parameters)
                                {
                                    string name = "p" + filterParameters.Count;
                                    staticFilter = staticFilter.Replace("'{" + keyValuePair.Key + "}'", "@" + name).Replace("{" + keyValuePair.Key + "}", "@" + name);
                                    filterParameters.Add(new Parameter(name, keyValuePair.Value.ToString()) { Untyped = true });
                                }
                            }
                        }
                        var oReportManager = DependencyConfig.Resolve<IReportManager>();

                        var reportViewer = new ReportViewer { ReportId = Convert.ToInt64(dataApi.Result.IdValue), StaticFilter = staticFilter, Parameters = filterParameters };
                        if (string.IsNullOrEmpty(options.ReturnType)) options.ReturnType = "JSONarray";
                        var incomingReports = oReportManager.GetReport(incomingRequest, reportViewer.ReportId);

                        if(incomingReports.Result.DataSourceId == 2)
                        {
                            resultx = oReportManager.GetTableData(request1, reportViewer);
                            var tableResponse = new SelectResponse
                            {
                                Code = string.IsNullOrEmpty(resultx.Code) ? "0" : resultx.Code,
                                Message = resultx.Message,
                                Result = resultx.Result == null ? "" : resultx.Result.Data.ToString(),
                                Errors = resultx.Errors,
                                Status = resultx.Status,
                                TotalRecords = resultx.TotalRecords
                            };

                            if (tableResponse.Status == ResponseStatus.Fail)
                            {
                                oDataApiLogRequest.StatusCode = 2;
                            }

                            if (oLogEnabledx)
                            {
                                oDataApiLogRequest.ResponseObject = tableResponse.Result;
                            }

                            return tableResponse;
                        }
                        else
                        {
                            var resultJson = oReportManager.GetReportjson(incomingRequest, reportViewer.ReportId, reportViewer.StaticFilter, options.ReturnType, reportViewer.Parameters);

                            resultx = resultJson;
                        }       
                    }
                }
                #endregion

                var selectResponse = new SelectResponse
                {
                    Code = string.IsNullOrEmpty(resultx.Code) ? "0" : resultx.Code,
                    Message = resultx.Message,
                    Result = resultx.Result == null ? "" : _GetSerializedData(resultx.Result),
                    Errors = resultx.Errors,
                    Status = resultx.Status,
                    TotalRecords = resultx.TotalRecords
                };

                if (selectResponse.Status == ResponseStatus.Fail)
                {
                    oDataApiLogRequest.StatusCode = 2;
                }

                if (oLogEnabledx)
                {
                    oDataApiLogRequest.ResponseObject = selectResponse.Result;
                }

                return selectResponse;
            }
            catch (Exception exception)
            {
                if (bIsIntegration) { throw; }
                oLogEnabledx = true;
                var exceptionMessage = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                oDataApiLogRequest.ExceptionMessage = exceptionMessage;
                oDataApiLogRequest.StackTrace = exception.InnerException == null ? exception.StackTrace : exception.InnerException.StackTrace;
                oDataApiLogRequest.InnerException = exception.InnerException == null ? "" : exception.InnerException.Message;
                oDataApiLogRequest.ErrorCode = GetErrorCode(this.GetType().Name, MethodBase.GetCurrentMethod().Name, exception.Message);
                oDataApiLogRequest.StatusCode = 2;
                response = SelectResponse.CreateErrorResponse(GetErrorCode(this.GetType().Name, MethodBase.GetCurrentMethod().Name, exceptionMessage), exceptionMessage);
                return response;
            }
            finally
            {
                ActionResponse oActionResponse = new ActionResponse(); 
                if (oLogEnabledx) { oActionResponse = SaveDataApiLog(request1, oDataApiLogRequest);}
            }
        }

        #endregion

        #endregion
    }
}
