/*
 * Holds the data API operations outside execution: a generic row delete, clearing the cached API
 * list, paged and single reads of log tables, saving and updating DataApiLog and ApiLogItem rows,
 * replaying a failed call from its log, and XML export and import of API definitions.
 * SaveDataApiLog is the logging hub: it finds an existing log row by RemotePkId or PkId, inserts
 * or updates it, and then, unless the log is new, writes an ApiLogItem linked by DataApiLogId and
 * DataApiLogUniqueId. ExecuteFailedApi reads a saved log, restores its identity and passes the
 * stored request body to Set. Export turns Providers.DataApi, with any nested report or form, into
 * XML, and Import reads such a file back.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Dynamic;
using System.Text.Json;
using Ellano.Platform.Managers;
using Ellano.Data.ORM;
using Ellano.Data.Sorting;
using Ellano.Data.Enums;
using Ellano.Data.Expressions;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.Data;
using Ellano.Platform.Data.Enums;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.DataSources.Entities;
using Ellano.Security.Cryptography;
using Ellano.Security.Cryptography.Entities;
using Ellano.Platform.Enums;
using APIEnums = Ellano.Platform.DataSources.Enums;
using Ellano.Platform.Apps.Managers;
using Ellano.Dependency;
using Ellano.Platform.Forms.Managers;
using Ellano.Platform.Analytics.Managers;
using System.Xml;
using System.Xml.Serialization;
using Ellano.Platform.DataSources.Providers;
using Ellano.Platform.Membership;
using Ellano.Platform.Keys;
using Ellano.Data;

namespace Ellano.Platform.DataSources.Managers
{
	partial class DataApiManager : BaseManager, IDataApiManager
	{
        #region Actions

        #region  Delete

        /// <summary>
        /// Deletes one row by primary key after converting the id to the declared column type,
        /// inside a transaction on the request.
        /// </summary>
        [ActionMethod(
           ApiName = "Dynamic Delete",
           PackageName = "ellano",
           AppName = "platform",
           ModuleName = "dataapis",
           MethodName = "dynamicdelete",
           Description = "To Delete table data",
           UniqueName = "ellano_platform_dataapis_dynamicdelete")]

        public ActionResponse Delete(ActionRequest request, DeleteApiOptions options)
        {

            // Commit and rollback below happen only when this call opened the transaction, so an
            // outer caller's transaction is left for that caller to finish.
            using (RequestTransaction transaction = request.BeginTransaction())
            {

                try
                {
                    object idValue = null;
                    // Only int64, int32 and string (any letter case) are accepted. The id is
                    // converted through its string form; for example, Id 42 with "Int32" gives 42.
                    // Any other DataType returns an error before the repository is touched, and
                    // the using block still disposes the transaction.
                    if (options.DataType.ToLower() == "int64")
                        idValue = Convert.ToInt64(options.Id.ToString());
                    else if (options.DataType.ToLower() == "int32")
                        idValue = Convert.ToInt32(options.Id.ToString());
                    else if (options.DataType.ToLower() == "string")
                        idValue = options.Id.ToString();
                    else
                        return ActionResponse.CreateErrorResponse("Error", "Invalid DataType");
                    EntityOptions entityOptions = new EntityOptions
                    {
                        Id = idValue,
                        PkColumn = options.PkColumn,
                        TableName = options.TableName
                    };


                    // The repository reports failure through Status rather than by throwing;
                    // exceptions it does throw are handled by the catch block.
                    var response = _repository.Delete(request, entityOptions);

                    if (response.Status == ResponseStatus.Error)
                    {
                        if (transaction.StartedLocal)
                            request.RollbackTransaction();
                        return ActionResponse.CreateErrorResponse("Error", response.Message);
                    }
                    if (transaction.StartedLocal)
                        request.CommitTransaction();
                    return ActionResponse.CreateSuccessResponse("Record Deleted", response.Message);

                }
                catch (Exception ex)
                {
                    if (transaction.StartedLocal)
                        request.RollbackTransaction();

                    return ActionResponse.CreateErrorResponse("Error", ex.Message);
                }
            }
        }

        #endregion

        #region Static Variable Reset 
        /// <summary>
        /// Replaces DataApiList with an empty list, so every API is loaded again and its arguments
        /// rebuilt on its next Get call.
        /// </summary>
        [ActionMethod(
           ApiName = "Reset Static Variable",
           PackageName = "ellano",
           AppName = "platform",
           ModuleName = "dataapis",
           MethodName = "resetstaticvariable",
           Description = "To Reset Static Variable",
           UniqueName = "ellano_platform_dataapis_resetstaticvariable")]
        public ActionResponse ResetStaticVariable(ActionRequest request)
        {
            DataApiList = new List<DataApiOptions>();
            return ActionResponse.CreateSuccessResponse("Success");
        }
        #endregion 
        #endregion

        #region Selects

        #region GetApiLogItems

        /// <summary>
        /// Returns one page of ApiLogItem rows for a RefId as serialized data, newest first,
        /// limited to four columns.
        /// </summary>
        [SelectMethod(ApiName = "Get apilogitems", //api action display name
                   PackageName = "ellano", //package unique name
                   AppName = "platform", //App unique name
                   ModuleName = "dataapis", //Table/Entity Keyname
                   MethodName = "getapilogitems", //Method name
                   Description = "To get apilogitems by id", //Description
                   UniqueName = "ellano_platform_dataapis_getapilogitems",
                   ParamName1 = "refid", //refId
                   ParamName2 = "page"   //page
                   , ParamName3 = "rows" // rows
                   )]

        public SelectResponse<string> GetApiLogItems(SelectRequest request, Int64 RefId, Int32 page, Int32 rows)
        {

            // The RefId condition is ANDed onto any filter already on the request.
            var filter = request.Filter();
            filter &= Exp.Eq(ApiLogItem.Property.RefId.ToString(), RefId);

            // The sort set here replaces whatever sort the request carried.
            request.SortBy(new SortList { new Sort("createddate", SortOrder.Descending) });
            request.Filter(filter);

            ApiLogItem apiLogItem = new ApiLogItem();
            List<string> columns = new List<string>();
            columns.Add("createddate");
            columns.Add("ApiLogItemId");
            columns.Add("RemotePkId");
            columns.Add("Status");
            GetOptions options = new GetOptions
            {
                TableName = apiLogItem.__TableName,
                Columns = columns,
                PageIndex = page,
                PageSize = rows
            };

            // Data is the repository's serialized page, and Count is the total number of matching
            // rows, which the caller can use for paging.
            var response = _nsRepository.GetList(request, options);

          
            return new SelectResponse<string>
            {
                Result = response.Data,
                TotalRecords = response.Count,
            };
        }
        #endregion

        #region GetApiLogItem

        /// <summary>
        /// Loads one log item by id through GetSingle, combined with any filter already on the
        /// request.
        /// </summary>
        [SelectMethod(ApiName = "Get apilogitem", //api action display name
                   PackageName = "ellano", //package unique name
                   AppName = "platform", //App unique name
                   ModuleName = "dataapis", //Table/Entity Keyname
                   MethodName = "getapilogitem", //Method name
                   Description = "To get apilogitem by id", //Description
                   UniqueName = "ellano_platform_dataapis_getapilogitem"
                   , HasIdValue = true)]
        public SelectResponse<ApiLogItem> GetApiLogItem(SelectRequest request, string ApiLogItemId)
        {

            var filter = request.Filter();
            filter &= Exp.Eq(ApiLogItem.Property.ApiLogItemId.ToString(), ApiLogItemId);

            request.Filter(filter);

            return GetSingle<ApiLogItem>(request);
        }
        #endregion

        #region ApiLogCount
        /// <summary>
        /// Counts DataApiLog rows that match the request's filter.
        /// </summary>
        [SelectMethod(
           ApiName = "get api log count",
           AppName = "platform",
           Description = "get api log count",
           UniqueName = "ellano_platform_dataapis_getapilogcount",
           MethodName = "getapilogcount",
           ModuleName = "dataapis",
           PackageName = "ellano")]
        public SelectResponse GetDataApiLogCount(SelectRequest request)
        {

            var filter = request.Filter();
            DataApiLog apiLog = new DataApiLog();
            // The tenant id serves as the database id, so the count covers only that tenant's log
            // table, within the request's transaction.
            ConnectionInfo connection = new ConnectionInfo
            {
                DatabaseId = request.Identity.TenantId.ToString(),
                Transaction = request.Transaction
            };

            var count = _nsdbContext.Count(connection, apiLog.__TableName, filter);

            return new SelectResponse
            {
                TotalRecords = count
            };
        }
        #endregion 
        #region GetDataApiLog
        /// <summary>
        /// Loads one log by id; ExecuteFailedApi uses it to read a stored call back.
        /// </summary>
        public SelectResponse<DataApiLog> GetDataApiLog(SelectRequest request, string DataApiLogId)
        {


            var filter = request.Filter();
            filter &= Exp.Eq(DataApiLog.Property.DataApiLogId.ToString(), DataApiLogId);
            request.Filter(filter);

            return GetSingle<DataApiLog>(request);
        }
        #endregion 
        #endregion

        #region Helpers
        /// <summary>
        /// Upserts a log row and fills obj.DataApiLogId with the saved id. With RemotePkId set, an
        /// existing row with the same RemotePkId, ApiTypeId and RefId is reused. Without it, a
        /// non-zero PkId with the same ApiTypeId is matched instead. A match fills
        /// obj.DataApiLogId, so the update path runs.
        /// </summary>
        public ActionResponse SaveDataApiLog(ActionRequest request, Requests.DataApiLog obj)
        {
            var srequest = SelectRequest.FromRequest(request);
            DataApiLogEntity entity = new DataApiLogEntity();
            // RemotePkId takes precedence; PkId is not consulted when RemotePkId is present.
            if (!String.IsNullOrEmpty(obj.RemotePkId))
            {
                var filter = srequest.Filter();
                filter &= Exp.Eq("RemotePkId", obj.RemotePkId);
                filter &= Exp.Eq("ApiTypeId", obj.ApiTypeId);
                filter &= Exp.Eq("RefId", obj.RefId);
                srequest.Filter(filter);
                var list = _nsRepository.GetList<DataApiLogEntity>(srequest);
                // When several rows share the key, the first one returned is used.
                if (list.Count > 0)
                {
                    obj.DataApiLogId = list[0].DataApiLogId;
                }
            }
            else if (obj.PkId!=0)
            {
                var filter = srequest.Filter();
                filter &= Exp.Eq("PkId", obj.PkId);
                filter &= Exp.Eq("ApiTypeId", obj.ApiTypeId);
                srequest.Filter(filter);
                var list = _nsRepository.GetList<DataApiLogEntity>(srequest);
                if (list.Count > 0)
                {
                    obj.DataApiLogId = list[0].DataApiLogId;
                }
            }
            

            // An id from the caller or from the lookup means update. Only the result fields below
            // are overwritten, and the request-side fields stored at creation are kept.
            if (!String.IsNullOrEmpty(obj.DataApiLogId))
            {
                entity = _nsRepository.Get<DataApiLogEntity>(srequest, obj.DataApiLogId);
                entity.__Id = obj.DataApiLogId;
                entity.DataApiLogId = obj.DataApiLogId;
                // Marking the entity as not new makes Save update the existing row.
                entity.__IsNewEntity = false;
            }
            else
            {
                entity.__IsNewEntity = true;
                // UniqueId is the local time formatted as yyyyMMddHHmmssf and read as a number: 15
                // digits, the last being tenths of a second.
                entity.UniqueId = Convert.ToInt64(DateTime.Now.ToString("yyyyMMddHHmmssf"));
                entity.TenantName = obj.TenantName;
                entity.RequestObject = obj.RequestObject;
                entity.RequestUrl = obj.RequestUrl;
                entity.ApiTypeId = obj.ApiTypeId;
                // Identity is stored encrypted, and ExecuteFailedApi later passes this stored
                // value to IdentityRegistry.GetIdentityByAuthToken.
                entity.Identity = request.Identity.Encrypt();
                entity.ApiName = obj.ApiName;
                entity.RequestTypeId = obj.RequestTypeId;
                entity.RefId = obj.RefId;
                entity.RefGuid = obj.RefGuid;
                entity.RefColumnName1 = obj.RefColumnName1;
                entity.RefColumnName2 = obj.RefColumnName2;
                entity.RefColumnName3 = obj.RefColumnName3;
                entity.RefColumnName4 = obj.RefColumnName4;
                entity.RefColumnValue1 = obj.RefColumnValue1;
                entity.RefColumnValue2 = obj.RefColumnValue2;
                entity.RefColumnValue3 = obj.RefColumnValue3;
                entity.RefColumnValue4 = obj.RefColumnValue4;
                entity.IdValue = obj.IdValue;
                entity.Parameters = obj.Parameters;
                entity.RemotePkId = obj.RemotePkId;
                // Enum names are stored next to the numeric ids so rows can be read without the
                // enums.
                entity.ApiType = ((APIEnums.ApiType)obj.ApiTypeId).ToString();
                entity.RequestType = ((RequestType)obj.RequestTypeId).ToString();
                entity.DataApiId = obj.DataApiId;
            }

            entity.ExceptionMessage = obj.ExceptionMessage;
            entity.StatusCode = obj.StatusCode;
            entity.ErrorCode = obj.ErrorCode;
            entity.InnerException = obj.InnerException;
            entity.ResponseObject = obj.ResponseObject;
            entity.StackTrace = obj.StackTrace;
            entity.PkId = obj.PkId;
            // The status text is the ResponseStatus name for StatusCode, so the Success and Error
            // codes set in Get become their names.
            entity.Status = ((ResponseStatus)obj.StatusCode).ToString();
            var response = _nsRepository.Save<DataApiLogEntity>(request, entity);
            if (response.Status == ResponseStatus.Success)
            {
                entity = response.Result;
                // The saved id and UniqueId are written back to obj; SaveApiLogItem then uses them
                // as the item's links to this log.
                obj.DataApiLogId = entity.__Id;
                obj.DataApiLogUniqueId = entity.UniqueId;
                // When obj.IsNew is false, each save also adds or updates an ApiLogItem. If that
                // fails, an error is returned even though the log row itself was saved.
                if(!obj.IsNew)
                {
                    var logItemResponse = SaveApiLogItem(request, obj);
                    if (logItemResponse.Status == ResponseStatus.Success)
                        return ActionResponse.CreateSuccessResponse("DataApi Log saved Successfuly", entity.__Id);
                    else
                        return ActionResponse.CreateErrorResponse("417", "ApiLogItem Save failed");
                }
                return ActionResponse.CreateSuccessResponse("DataApi Log saved Successfuly", entity.__Id);
            }
            else
                return ActionResponse.CreateErrorResponse("417", "DataApi Log Save failed");

        }
        /// <summary>
        /// Overwrites the request and result fields of an existing log found by id and refreshes
        /// its status text. Without an id it returns an error and saves nothing.
        /// </summary>
        public ActionResponse UpdateDataApiLog(ActionRequest request, Requests.DataApiLog obj)
        {
            SelectRequest srequest = SelectRequest.FromRequest(request);
            if (!String.IsNullOrEmpty(obj.DataApiLogId))
            {
                var entity = _nsRepository.Get<DataApiLogEntity>(srequest, obj.DataApiLogId);
                entity.RequestObject = obj.RequestObject;
                entity.ResponseObject = obj.ResponseObject;
                entity.ExceptionMessage = obj.ExceptionMessage;
                entity.StatusCode = obj.StatusCode;
                entity.StackTrace = obj.StackTrace;
                entity.InnerException = obj.InnerException;
                entity.ErrorCode = obj.ErrorCode;
                entity.Status = ((ResponseStatus)obj.StatusCode).ToString();
                ActionResponse<DataApiLogEntity> response = _nsRepository.Save<DataApiLogEntity>(request, entity);
                if (response.Status == ResponseStatus.Success)
                    return ActionResponse.CreateSuccessResponse("Success");
                else
                    return ActionResponse.CreateErrorResponse("Error", "Failed");
            }
            else
                return ActionResponse.CreateErrorResponse("Error", "Failed");
        }
        /// <summary>
        /// Inserts a new item when obj.ApiLogItemId is empty, copying the request-side fields.
        /// Otherwise it reloads that item and updates only its result fields and links.
        /// </summary>
        public ActionResponse SaveApiLogItem(ActionRequest request, Requests.DataApiLog obj)
        {
            SelectRequest srequest = SelectRequest.FromRequest(request);
            ApiLogItemEntity entity = new ApiLogItemEntity();
            if (String.IsNullOrEmpty(obj.ApiLogItemId))
            {
                entity.__IsNewEntity = true;
                // Same time-based UniqueId scheme as the log row: 15 digits down to tenths of a
                // second.
                entity.UniqueId = Convert.ToInt64(DateTime.Now.ToString("yyyyMMddHHmmssf"));
                entity.RefColumnName1 = obj.RefColumnName1;
                entity.RefColumnName2 = obj.RefColumnName2;
                entity.RefColumnName3 = obj.RefColumnName3;
                entity.RefColumnName4 = obj.RefColumnName4;
                entity.RefColumnValue1 = obj.RefColumnValue1;
                entity.RefColumnValue2 = obj.RefColumnValue2;
                entity.RefColumnValue3 = obj.RefColumnValue3;
                entity.RefColumnValue4 = obj.RefColumnValue4;
                entity.TenantName = obj.TenantName;
                entity.RequestObject = obj.RequestObject;
                entity.Identity = request.Identity.Encrypt();
                entity.ApiTypeId = obj.ApiTypeId;
                entity.DataApiId = obj.DataApiId;
                entity.RequestUrl = obj.RequestUrl;
                entity.ApiName = obj.ApiName;
                entity.RefGuid = obj.RefGuid;
                entity.RefId = obj.RefId;
                entity.ApiType = ((APIEnums.ApiType)obj.ApiTypeId).ToString();
                entity.RequestType = ((RequestType)obj.RequestTypeId).ToString();
                entity.Status = ((ResponseStatus)obj.StatusCode).ToString();
                entity.RemotePkId = obj.RemotePkId;
                entity.RequestTypeId = obj.RequestTypeId;
            }
            else
            {
                // Setting __Id and clearing __IsNewEntity makes the following Save update this
                // item instead of inserting one.
                entity = _nsRepository.Get<ApiLogItemEntity>(srequest, obj.ApiLogItemId);
                entity.__Id = obj.ApiLogItemId;
                entity.__IsNewEntity = false;
            }
            // Link fields are set on both paths, so the item points to the log row saved just
            // before it.
            entity.DataApiLogId = obj.DataApiLogId;
            entity.ExceptionMessage = obj.ExceptionMessage;
            entity.StatusCode = obj.StatusCode;
            entity.ErrorCode = obj.ErrorCode;
            entity.InnerException = obj.InnerException;
            entity.ResponseObject = obj.ResponseObject;
            entity.StackTrace = obj.StackTrace;
            entity.PkId = obj.PkId;
            entity.DataApiLogUniqueId = obj.DataApiLogUniqueId;
            var response = _nsRepository.Save<ApiLogItemEntity>(request, entity);
            if (response.Status == ResponseStatus.Success)
                return ActionResponse.CreateSuccessResponse("ApiLogItem saved Successfuly", null);
            else
                return ActionResponse.CreateErrorResponse("417", "ApiLogItem Save failed");

        }
        #region Execute Failed Api
        /// <summary>
        /// Replays a logged Action, Update or Delete call through Set, using the request body and
        /// parameters stored on the log.
        /// </summary>
        [ActionMethod(
            ApiName = "Execute Failed Api",
            PackageName = "ellano",
            AppName = "platform",
            ModuleName = "dataapis",
            MethodName = "executefailedapi",
            Description = "To Execute FailedApi by DataApiLogId",
            UniqueName = "ellano_platform_dataapis_executefailedapi",
           ParamName1 = "id"
            ) // id
        ]
        public ActionResponse ExecuteFailedApi(ActionRequest request, string DataApiLogId)
        {
            using (RequestTransaction transaction = request.BeginTransaction())
            {
                SelectRequest srequest = SelectRequest.FromRequest(request);
                // GetDataApiLog applies any filter already on the request; a missing log yields a
                // null Result and the "Api Not Found" error below.
                var apiLog =GetDataApiLog(srequest, DataApiLogId).Result;
               
                
                if (apiLog != null)
                {
                    // The identity is restored from the log's stored value, so the replay runs as
                    // the original caller rather than the current requester.
                    var identity = IdentityRegistry.GetIdentityByAuthToken(apiLog.Identity);
                    request.Identity = identity;
                   
                    // RequestObject and Parameters hold JSON; empty strings become null instead of
                    // reaching the deserializer.
                    ExpandoObject data = String.IsNullOrEmpty(apiLog.RequestObject) ? null : JsonSerializer.Deserialize<ExpandoObject>(apiLog.RequestObject);
                    var parameters = String.IsNullOrEmpty(apiLog.Parameters) ? null : JsonSerializer.Deserialize<IDictionary<string, object>>(apiLog.Parameters);
                    // Only Action, Update and Delete logs can be replayed; other request types
                    // return an error without calling Set.
                    if ((apiLog.RequestTypeId == (int)RequestType.Action) ||(apiLog.RequestTypeId == (int)RequestType.Update) || (apiLog.RequestTypeId == (int)RequestType.Delete))
                    {
                        SetApiOptions setOptions = new SetApiOptions
                        {
                            DataApiId = apiLog.DataApiId,
                            Data = data,
                            IdValue = apiLog.IdValue,
                            Parameters = parameters,
                            RefId = apiLog.RefId
                        };
                        // The log's DataApiId, body, IdValue, parameters and RefId rebuild the
                        // same SetApiOptions the original call would have used.
                        var response = Set(request, setOptions);
                        // The commit runs when this call opened the transaction, whatever status
                        // Set returned.
                        if (transaction.StartedLocal) request.CommitTransaction();
                        if (response.Status == ResponseStatus.Error)
                        {
                          
                            return ActionResponse.CreateErrorResponse("417", "Failed");
                        }
                        else
                        {
                            return response;
                        }
                    }
                    return ActionResponse.CreateErrorResponse("417", "Invalid Request Type");
                }
                else
                    return ActionResponse.CreateErrorResponse("Error", "Api Not Found");
            }
        }
        #endregion
        #endregion

        #region Export/Import
        /// <summary>
        /// Returns the API definition as an XML string in the Result field.
        /// </summary>
        [SelectMethod(ApiName = "Export DataApis", //api action display name
                   AppName = "platform", //App unique name
                   Description = "To Export DataApis Data", //Description
                   UniqueName = "ellano_platform_dataapis_export",
                   MethodName = "export",
                   ModuleName = "dataapis", //Table/Entity Keyname
                   PackageName = "ellano", //package unique name
                   HasIdValue = true
                   )]
        public SelectResponse Export(SelectRequest srequest, Int64 DataApiId)
        {
            var dataApi = ExportDataApi(srequest, DataApiId);
            string xml = "";
            using (StringWriter writer = new StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Providers.DataApi));
                serializer.Serialize(writer, dataApi);
                xml = writer.ToString();
            }

            // StringWriter produces a UTF-16 declaration, which is removed before the text is
            // parsed; InnerXml then gives the document back as a string.
            xml = xml.Replace(" encoding=\"utf-16\"", "");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);

            var response = new SelectResponse
            {

                Result = xmlDoc.InnerXml
            };
            return response;
        }
        /// <summary>
        /// Builds the export object: ids become UniqueKey values, and empty ParamNameN strings
        /// become null so XmlSerializer leaves those elements out.
        /// </summary>
        public Providers.DataApi ExportDataApi(SelectRequest srequest, Int64 DataApiId)
        {
            var appManager = DependencyConfig.Resolve<IAppManager>();
            var reportManager = DependencyConfig.Resolve<IReportManager>();
            var formManager = DependencyConfig.Resolve<IFormManager>();
            var dataApi = GetDataApi(srequest, DataApiId).Result;
            // A missing installed app gives a null InstalledAppUniqueId instead of failing.
            var installedApp = appManager.GetInstalledApp(srequest, dataApi.InstalledAppId).Result;
            Providers.DataApi api = new Providers.DataApi
            {
                DataApiUniqueId = new UniqueKey(dataApi.UniqueId),
                ApiName = dataApi.ApiName,
                PackageName = dataApi.PackageName,
                AppName = dataApi.AppName,
                ModuleName = dataApi.ModuleName,
                MethodName = dataApi.MethodName,
                InstalledAppUniqueId = (installedApp == null) ? null : installedApp.UniqueId,
                ExecutionType = (APIEnums.ExecutionType)dataApi.ExecutionTypeId,
                RequestType = (RequestType)dataApi.RequestTypeId,
                MethodProviderUniqueId = new UniqueKey(dataApi.MethodProviderUniqueId),
                SystemName = dataApi.SystemName,
                Description = dataApi.Description,
                MappingJson = dataApi.MappingJson,
                ParamName1 = (dataApi.ParamName1 == "") ? null : dataApi.ParamName1,
                ParamName2 = (dataApi.ParamName2 == "") ? null : dataApi.ParamName2,
                ParamName3 = (dataApi.ParamName3 == "") ? null : dataApi.ParamName3,
                ParamName4 = (dataApi.ParamName4 == "") ? null : dataApi.ParamName4,
                ParamName5 = (dataApi.ParamName5 == "") ? null : dataApi.ParamName5,
                ParamName6 = (dataApi.ParamName6 == "") ? null : dataApi.ParamName6,
                ParamName7 = (dataApi.ParamName7 == "") ? null : dataApi.ParamName7,
                ParamName8 = (dataApi.ParamName8 == "") ? null : dataApi.ParamName8,
                StaticFilter = dataApi.StaticFilter,
                ApiType = (APIEnums.ApiType)dataApi.ApiTypeId,
                HasIdValue = dataApi.HasIdValue
            };
            // An empty IdValue becomes "0" so the Convert.ToInt64 calls below don't throw.
            if (string.IsNullOrEmpty(dataApi.IdValue))
                dataApi.IdValue = "0";
            var report = new Analytics.Providers.Report();
            var form = new Forms.Providers.FormExport();
            // Report APIs embed the exported report, tagged with its own app's UniqueId, or an
            // empty string when it has no app.
            if (dataApi.ExecutionTypeId == (int)APIEnums.ExecutionType.Report)
            {
                var response = reportManager.GetReport(srequest, Convert.ToInt64(dataApi.IdValue)).Result;
                var reportApp = appManager.GetInstalledApp(srequest, response.InstalledAppId).Result;
                report = reportManager.ExportReport(srequest, Convert.ToInt64(dataApi.IdValue), reportApp == null ? "" : reportApp.UniqueId);
                api.Report = report;
            }
            else if (dataApi.ExecutionTypeId == (int)APIEnums.ExecutionType.Form)
            {
                // Form APIs record the form's UniqueId when the form is found and embed the
                // exported form.
                var response = formManager.GetForm(srequest, Convert.ToInt64(dataApi.IdValue));
                if (response.Result != null)
                    api.FormUniqueId = new UniqueKey(response.Result.FormUniqueId);

                form = formManager.ExportForm(srequest, 0, "", Convert.ToInt64(dataApi.IdValue));
                api.Form = form;
            }
            return api;
        }


        /// <summary>
        /// Reads a file produced from Export's XML back into Providers.DataApi. It passes the
        /// result to the Import overload with its flag set to false and copies that response into a
        /// plain ActionResponse.
        /// </summary>
        [ActionMethod(ApiName = "Import DataApis", //api action display name
                  AppName = "platform", //App unique name
                  Description = "To Create DataApi using Export Data", //Description
                  UniqueName = "ellano_platform_dataapis_import",
                  MethodName = "import",
                  ModuleName = "dataapis", //Table/Entity Keyname
                  PackageName = "ellano" //package unique name
                  )]
        public ActionResponse Import(ActionRequest request, FileInfo FilePath)
        {
            Providers.DataApi api = new Providers.DataApi();

            var serializer = new XmlSerializer(api.GetType());
            // The file is read from FileInfo.FullName, so a FileInfo argument built by
            // BuildRequest from an upload points at the copy GetFilePath wrote.
            using (var reader = new StreamReader(FilePath.FullName))
            {
                api = (Providers.DataApi)serializer.Deserialize(reader);
            }

            var response = this.Import(request, false, api);
            return new ActionResponse
            {
                Code = response.Code,
                Message = response.Message,
                Status = response.Status,
                Errors = response.Errors,
                Result = response.Result
            };
        }
        #endregion




    }
}
