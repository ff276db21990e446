/*
 * Saves two kinds of records, method providers and data APIs, by copying the request object's
 * fields onto a new entity, marking it as an insert or an update, and passing it to the
 * repository. After a successful save, each method reads the stored record back by its id and
 * returns that record rather than the input. Both methods work inside a transaction taken from the
 * request, and they commit or roll back only when this call opened it. A method provider counts as
 * existing if its UniqueId can be looked up, while a data API counts as existing if its DataApiId
 * is non-zero.
 */
using System;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.DataSources.Entities;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.Managers;

namespace Ellano.Platform.DataSources.Managers
{
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        public ActionResponse<MethodProvider> SaveMethodProvider(ActionRequest request, Requests.MethodProvider obj)
        {
            using (var transaction = request.BeginTransaction())
            {
                try
                {
                    var entity = new MethodProviderEntity();
                    var selectRequest = SelectRequest.FromRequest(request);
                    // Looks up any existing provider with the same UniqueId. If one is found, its
                    // MethodProviderId becomes the entity id, so the save updates that row instead
                    // of adding a second provider with the same UniqueId.
                    var currentEntityResponse = GetMethodProvider(selectRequest, obj.UniqueId);
                    if (currentEntityResponse.Result == null)
                    {
                        entity.__IsNewEntity = true;
                    }
                    else
                    {
                        entity.__Id = currentEntityResponse.Result.MethodProviderId;
                        entity.__IsNewEntity = false;
                    }
                    entity.MethodName = obj.MethodName;
                    entity.UniqueId = obj.UniqueId;
                    entity.RequestTypeId = obj.RequestTypeId;
                    entity.ParamTypes = obj.ParamTypes;
                    entity.SystemName = obj.SystemName;
                    entity.RequestJson = obj.RequestJson;

                    // The repository decides between insert and update from __IsNewEntity and
                    // __Id, so both must be set before this call.
                    var saveResponse = _repository.Save(request, entity);

                    if (saveResponse.Status == ResponseStatus.Success)
                    {
                        entity = saveResponse.Result;
                        // Reads the record back using the id from the saved entity. For a new
                        // provider, this is the id assigned on save, not anything the caller
                        // supplied.
                        var response = GetMethodProvider(selectRequest, entity.__Id);
                        // Commits only when this call began the transaction. If an outer caller
                        // already opened it, committing is left to that caller.
                        if (transaction.StartedLocal) request.CommitTransaction();
                        return ActionResponse<MethodProvider>.CreateSuccessResponse("Method Provider saved Successfuly", response.Result);
                    }
                    else
                    {
                        if (transaction.StartedLocal) request.RollbackTransaction();
                        // Any non-success save status maps to the fixed code "417", and the
                        // repository's own message is dropped.
                        return ActionResponse<MethodProvider>.CreateErrorResponse("417", "Method Provider Save failed");
                    }
                }
                catch (Exception ex)
                {
                    if (transaction.StartedLocal) request.RollbackTransaction();
                    // The error code is built from the class name, this method's name and the
                    // exception message. The message is also returned to the caller as text.
                    return ActionResponse<MethodProvider>.CreateErrorResponse(GetErrorCode(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message.ToString()), ex.Message.ToString());
                }
            }
        }

        [ActionMethodAttribute(ApiName = "Save DataApi", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "savedataapi", Description = "To save dataapi", UniqueName = "ellano_platform_dataapis_savedataapi", EnableLog = true)]
        public ActionResponse<DataApi> SaveDataApi(ActionRequest request, Requests.DataApi obj)
        {
            // Validation runs before any transaction is opened. A failure returns code "1" with
            // the validator's message, and nothing is written.
            var validationResponse = obj.Validate(request);
            if (validationResponse.Status == ResponseStatus.Failure)
            {
                var response = new ActionResponse<DataApi>();
                response.Code = "1";
                response.Message = validationResponse.Message;
                response.Status = ResponseStatus.Failure;
                return response;
            }
            using (var transaction = request.BeginTransaction())
            {
                var selectRequest = SelectRequest.FromRequest(request);
                var entity = new DataApiEntity();
                // A DataApiId of 0 means insert. Any other value is used directly as the id to
                // update, without first checking that such a record exists.
                if (obj.DataApiId == 0)
                {
                    entity.__IsNewEntity = true;
                }
                else
                {
                    entity.__Id = obj.DataApiId;
                    entity.__IsNewEntity = false;
                }
                entity.UniqueId = obj.UniqueId;
                entity.RequestTypeId = obj.RequestTypeId;
                entity.IdValue = obj.IdValue;
                entity.PackageName = obj.PackageName;
                entity.ApiName = obj.ApiName;
                entity.AppName = obj.AppName;
                entity.ModuleName = obj.ModuleName;
                entity.MethodName = obj.MethodName;
                entity.MethodProviderId = obj.MethodProviderId;
                entity.Description = obj.Description;
                entity.FromUrl = obj.FromUrl;
                entity.InstalledAppId = obj.InstalledAppId;
                entity.ParamName1 = obj.ParamName1;
                entity.ParamName2 = obj.ParamName2;
                entity.ParamName3 = obj.ParamName3;
                entity.ParamName4 = obj.ParamName4;
                entity.ParamName5 = obj.ParamName5;
                entity.ParamName6 = obj.ParamName6;
                entity.ParamName7 = obj.ParamName7;
                entity.ParamName8 = obj.ParamName8;
                entity.MappingJson = obj.MappingJson;
                entity.ExecutionTypeId = obj.ExecutionTypeId;
                entity.StaticFilter = obj.StaticFilter;
                entity.IsDefault = obj.IsDefault;
                entity.HasIdValue = obj.HasIdValue;
                entity.ApiTypeId = obj.ApiTypeId;
                entity.EnableLog = obj.EnableLog;
                // This method has no catch block, so an exception from the save or the read-back
                // propagates to the caller once the using block is left.
                var saveResponse = _repository.Save(request, entity);
                if (saveResponse.Status == ResponseStatus.Success)
                {
                    entity = saveResponse.Result;
                    // Returns the record as stored, looked up by the id the save produced, which
                    // may differ from the caller's input for new records.
                    var response = GetDataApi(selectRequest, entity.__Id);
                    if (transaction.StartedLocal) request.CommitTransaction();
                    return ActionResponse<DataApi>.CreateSuccessResponse("Data Api saved Successfuly", response.Result);
                }
                else
                {
                    if (transaction.StartedLocal) request.RollbackTransaction();
                    return ActionResponse<DataApi>.CreateErrorResponse("417", "Data Api Save failed");
                }
            }
        }
    }
}
