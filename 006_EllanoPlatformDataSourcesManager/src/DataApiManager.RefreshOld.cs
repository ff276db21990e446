/*
 * Scans a manager type, given by name, for public methods marked with select, action or delete
 * attributes, and registers each as a method provider plus a data API record. For each method,
 * reflection on its parameters and the attribute's eight parameter-name slots produces three JSON
 * strings: parameter types, request-object property types, and a rename map. SaveMethodProvider
 * runs first, because its returned id is needed before GetDataApi and SaveDataApi can store the
 * API record. Each method runs under its own transaction scope, and failures are gathered into a
 * list of errors rather than stopping the scan. DataApiList is reset at the end, and the response
 * reports success only when no errors were recorded.
 */
using System;
using Ellano.Platform.Core.Configurations;
using System.Text.Json;
using Ellano.Platform.Data;
using System.Data.Common;
using Ellano.Platform.DataSources.Infos;
using System.Collections.Generic;
using System.Linq;
using Ellano.Platform.Managers;
using Ellano.Platform.DataSources.Args;
using System.Reflection;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.DataSources.Contexts;
using Ellano.Core.Helpers;

namespace Ellano.Platform.DataSources.Managers
{
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        /// <summary>
        /// Returns success with "Refreshed" when every method was processed without an exception
        /// and the type was found. Otherwise it returns an error response with the same message,
        /// carrying one entry per failed method or a single "not found" entry.
        /// </summary>
        public ActionResponse RefreshDataApis_Old(ActionRequest request, string Manager)
        {
            // Gathers one "Type - Method" or "Name - Not Found" string per problem; its count
            // alone decides which response is returned.
            var errors = new List<string>();
            // Type.GetType(string) returns null when the name cannot be resolved instead of
            // throwing. For types outside the calling assembly and the core library it needs an
            // assembly-qualified name, which is the same form later stored as SystemName.
            var managerType = Type.GetType(Manager);

            if (managerType != null)
            {
                // GetMethods() returns only public methods, including ones inherited from object
                // such as ToString. Those carry none of the three attributes, so they just reach
                // the final commit with nothing saved.
                var methods = managerType.GetMethods();

                // Each iteration is independent: an exception in one method is caught at the
                // bottom and the loop moves on to the next.
                foreach (var item in methods)
                {
                    // A new scope per method lets each method's registration commit or roll back
                    // on its own. The using declaration disposes the scope at the end of every
                    // iteration, including after each continue.
                    using var tscope = request.BeginTransaction();
                    try
                    {
                        // Built once per method and reused for the GetDataApi lookups in all three
                        // branches, including the action and delete ones.
                        var selectRequest = SelectRequest.FromRequest(request);
                        // Only the first SelectMethodAttribute found is used if the method has
                        // more than one.
                        var selectTryMethod = item.GetCustomAttributes()
                            .Where(x => x is SelectMethodAttribute)
                            .Select(x => x)
                            .FirstOrDefault();

                        if (selectTryMethod != null)
                        {
                            var selectMethod = selectTryMethod as SelectMethodAttribute;
                            // An explicit UniqueName wins; the generated id below is used only
                            // when it is null or empty.
                            var selectUniqueId = selectMethod.UniqueName;

                            // Only spaces are stripped from ApiName, so type "Demo.OrderManager"
                            // with ApiName "Get Orders" gives
                            // "select_Demo.OrderManager_GetOrders". A null ApiName throws here,
                            // and that lands in the catch as an error for this method.
                            if (string.IsNullOrEmpty(selectUniqueId))
                                selectUniqueId = "select_" + managerType.FullName + "_" + selectMethod.ApiName.Replace(" ", "");

                            var selectParams = item.GetParameters();
                            var selectMethodParams = new Dictionary<string, string>();
                            var selectReqParams = new Dictionary<string, string>();
                            // Holds parameter name to attribute name pairs, only for parameters
                            // whose names differ from the declared slot name.
                            var selectMapKeyValues = new Dictionary<string, string>();

                            // The eight slot names, with null or empty values turned into "", so
                            // the comparison below treats a missing slot as "no name declared".
                            var selectParamNames = new List<string>()
                            {
                                string.IsNullOrEmpty(selectMethod.ParamName1)?"":selectMethod.ParamName1,
                                string.IsNullOrEmpty(selectMethod.ParamName2)?"":selectMethod.ParamName2,
                                string.IsNullOrEmpty(selectMethod.ParamName3)?"":selectMethod.ParamName3,
                                string.IsNullOrEmpty(selectMethod.ParamName4)?"":selectMethod.ParamName4,
                                string.IsNullOrEmpty(selectMethod.ParamName5)?"":selectMethod.ParamName5,
                                string.IsNullOrEmpty(selectMethod.ParamName6)?"":selectMethod.ParamName6,
                                string.IsNullOrEmpty(selectMethod.ParamName7)?"":selectMethod.ParamName7,
                                string.IsNullOrEmpty(selectMethod.ParamName8)?"":selectMethod.ParamName8
                            };

                            // Counts only parameters that are not SelectRequest, so a leading
                            // SelectRequest parameter does not consume ParamName1.
                            int selectIndex = 0;
                            foreach (var parm in selectParams)
                            {
                                // Parameters of type SelectRequest are skipped entirely: they are
                                // not listed in ParamTypes and are not matched to a slot.
                                if (parm.ParameterType != typeof(SelectRequest))
                                {
                                    // When HasIdValue is true no rename map is built and the slot
                                    // list is never indexed, so more than eight parameters cannot
                                    // overflow it.
                                    if (!selectMethod.HasIdValue)
                                    {
                                        // The comparison ignores case. With parameter "id" and
                                        // ParamName1 "userId" the map gets {"id":"userId"}; with
                                        // ParamName1 "ID" or "" nothing is added. A ninth such
                                        // parameter indexes past the eight-entry list and throws,
                                        // which the catch records.
                                        if (!string.IsNullOrEmpty(selectParamNames[selectIndex]) && parm.Name.ToLower() != selectParamNames[selectIndex].ToLower())
                                            selectMapKeyValues.Add(parm.Name, selectParamNames[selectIndex]);
                                    }
                                    // Each value is "<type full name>,<assembly display name>". If
                                    // Assembly were null, the part after the comma would be empty.
                                    selectMethodParams.Add(parm.Name, parm.ParameterType.FullName + "," + parm.ParameterType.Assembly?.ToString());
                                    // Only a type whose direct base is BaseRequest is expanded; a
                                    // type two levels below BaseRequest is recorded in ParamTypes
                                    // only. Unlike the action branch, such a parameter still uses
                                    // up a name slot here.
                                    if (parm.ParameterType.BaseType == typeof(BaseRequest))
                                    {
                                        // A throwaway instance is created only to read its type's
                                        // properties. This needs a public parameterless
                                        // constructor, and a missing one throws into the catch.
                                        var selectObj = Activator.CreateInstance(parm.ParameterType);
                                        var selectProps = selectObj.GetType().GetProperties();
                                        foreach (var prop in selectProps)
                                        {
                                            // Dictionary.Add throws on duplicate keys, so two
                                            // request parameters sharing a property name make this
                                            // method fail and be recorded in errors.
                                            selectReqParams.Add(prop.Name, prop.PropertyType.FullName + "," + prop.PropertyType.Assembly?.ToString());
                                        }
                                    }
                                    // Example: for (SelectRequest r, int id, string name), id is
                                    // compared with slot 1 and name with slot 2.
                                    selectIndex++;
                                }
                            }

                            // Empty dictionaries serialize as "{}", so all three JSON fields are
                            // always valid JSON objects.
                            var selectParamTypes = JsonSerializer.Serialize(selectMethodParams);
                            var selectRequestJson = JsonSerializer.Serialize(selectReqParams);
                            var selectMapValues = JsonSerializer.Serialize(selectMapKeyValues);
                            // SystemName holds the assembly-qualified type name, and MethodName
                            // holds the reflected method name rather than the attribute's
                            // MethodName.
                            var selectDataApiMethodProivder = new Requests.MethodProvider()
                            {
                                MethodName = item.Name,
                                UniqueId = selectUniqueId,
                                RequestTypeId = (int)RequestTypes.Select,
                                ParamTypes = selectParamTypes,
                                SystemName = managerType.AssemblyQualifiedName,
                                RequestJson = selectRequestJson
                            };

                            // The provider must be saved first, because the data API record below
                            // refers to the id it returns.
                            var selectIsmethodValid = SaveMethodProvider(request, selectDataApiMethodProivder);
                            if (selectIsmethodValid.Status == ResponseStatus.Success)
                            {
                                // A success with id 0 skips the data API save without a rollback.
                                // Control then falls through to the action and delete checks, and
                                // finally to the closing commit.
                                if (selectIsmethodValid.Result.MethodProviderId != 0)
                                {
                                    // Looks up an existing record with the same unique id. When
                                    // one is found its DataApiId is passed to the save below; when
                                    // none is found (null Result), 0 is passed.
                                    var selectDataApiResponse = GetDataApi(selectRequest, selectUniqueId);
                                    // The select record sets no Description, unlike the action and
                                    // delete records. Every record built here is marked IsDefault
                                    // with the default execution type.
                                    var selectDataApiRequest = new Requests.DataApi()
                                    {
                                        DataApiId = selectDataApiResponse.Result == null ? 0 : selectDataApiResponse.Result.DataApiId,
                                        MethodProviderId = selectIsmethodValid.Result.MethodProviderId,
                                        UniqueId = selectUniqueId,
                                        RequestTypeId = (int)RequestTypes.Select,
                                        PackageName = selectMethod.PackageName,
                                        ApiName = selectMethod.ApiName,
                                        AppName = selectMethod.AppName,
                                        ModuleName = selectMethod.ModuleName,
                                        MethodName = selectMethod.MethodName,
                                        ParamName1 = selectMethod.ParamName1 == null ? "" : selectMethod.ParamName1,
                                        ParamName2 = selectMethod.ParamName2 == null ? "" : selectMethod.ParamName2,
                                        ParamName3 = selectMethod.ParamName3 == null ? "" : selectMethod.ParamName3,
                                        ParamName4 = selectMethod.ParamName4 == null ? "" : selectMethod.ParamName4,
                                        ParamName5 = selectMethod.ParamName5 == null ? "" : selectMethod.ParamName5,
                                        ParamName6 = selectMethod.ParamName6 == null ? "" : selectMethod.ParamName6,
                                        ParamName7 = selectMethod.ParamName7 == null ? "" : selectMethod.ParamName7,
                                        ParamName8 = selectMethod.ParamName8 == null ? "" : selectMethod.ParamName8,
                                        ExecutionTypeId = (int)ExecutionTypes.Default,
                                        IsDefault = true,
                                        HasIdValue = selectMethod.HasIdValue,
                                        MappingJson = selectMapValues,
                                        ApiTypeId = (int)DataApiTypes.DataApi,
                                        EnableLog = selectMethod.EnableLog
                                    };

                                    // Saved on the same request, so it joins the transaction
                                    // opened for this method.
                                    var selectDataApiIsValid = SaveDataApi(request, selectDataApiRequest);
                                    if (selectDataApiIsValid.Status == ResponseStatus.Success)
                                    {
                                        // Commit and rollback are gated on StartedLocal. When it
                                        // is false, this method neither commits nor rolls back,
                                        // and the transaction's outcome is left to whatever else
                                        // controls it.
                                        if (tscope.StartedLocal)
                                            request.CommitTransaction();

                                        // Skips the action and delete checks. A method carrying
                                        // several of these attributes is registered only under the
                                        // first kind that saves successfully, in the order select,
                                        // action, delete.
                                        continue;
                                    }
                                    else
                                    {
                                        // After this rollback there is no continue, so the same
                                        // method is still checked for action and delete attributes
                                        // under the same scope.
                                        if (tscope.StartedLocal)
                                            request.RollbackTransaction();
                                    }
                                }
                            }
                            else
                            {
                                // A failed provider save also falls through to the next attribute
                                // check rather than ending this method's processing.
                                if (tscope.StartedLocal)
                                    request.RollbackTransaction();
                            }
                        }

                        // Reached when the method has no select attribute, or when the select
                        // branch did not end with a successful save.
                        var actionTryMethod = item.GetCustomAttributes()
                            .Where(x => x is ActionMethodAttribute)
                            .Select(x => x)
                            .FirstOrDefault();

                        if (actionTryMethod != null)
                        {
                            var actionMethod = actionTryMethod as ActionMethodAttribute;
                            var actionUniqueId = actionMethod.UniqueName;

                            // Same rule as the select id, with the prefix "action_", for example
                            // "action_Demo.OrderManager_SaveOrder".
                            if (string.IsNullOrEmpty(actionUniqueId))
                                actionUniqueId = "action_" + managerType.FullName + "_" + actionMethod.ApiName.Replace(" ", "");

                            var actionParams = item.GetParameters();
                            var actionMethodParams = new Dictionary<string, string>();
                            var actionReqParams = new Dictionary<string, string>();
                            var actionMapKeyValues = new Dictionary<string, string>();

                            var actionParamNames = new List<string>()
                            {
                                string.IsNullOrEmpty(actionMethod.ParamName1)?"":actionMethod.ParamName1,
                                string.IsNullOrEmpty(actionMethod.ParamName2)?"":actionMethod.ParamName2,
                                string.IsNullOrEmpty(actionMethod.ParamName3)?"":actionMethod.ParamName3,
                                string.IsNullOrEmpty(actionMethod.ParamName4)?"":actionMethod.ParamName4,
                                string.IsNullOrEmpty(actionMethod.ParamName5)?"":actionMethod.ParamName5,
                                string.IsNullOrEmpty(actionMethod.ParamName6)?"":actionMethod.ParamName6,
                                string.IsNullOrEmpty(actionMethod.ParamName7)?"":actionMethod.ParamName7,
                                string.IsNullOrEmpty(actionMethod.ParamName8)?"":actionMethod.ParamName8
                            };
                            // Counts only parameters that are neither ActionRequest nor direct
                            // BaseRequest subclasses, so request objects do not consume a
                            // ParamName slot here.
                            int actionIndex = 0;

                            foreach (var parm in actionParams)
                            {
                                // The action branch skips ActionRequest parameters, not
                                // SelectRequest ones.
                                if (parm.ParameterType != typeof(ActionRequest))
                                {
                                    // Example: for (ActionRequest r, OrderRequest body, int id),
                                    // where OrderRequest derives directly from BaseRequest, id is
                                    // compared with slot 1. The select branch would compare id
                                    // with slot 2.
                                    if (parm.ParameterType.BaseType == typeof(BaseRequest))
                                    {
                                        actionMethodParams.Add(parm.Name, parm.ParameterType.FullName + "," + parm.ParameterType.Assembly?.ToString());
                                        var actionObj = Activator.CreateInstance(parm.ParameterType);
                                        var actionProps = actionObj.GetType().GetProperties();
                                        foreach (var prop in actionProps)
                                        {
                                            actionReqParams.Add(prop.Name, prop.PropertyType.FullName + "," + prop.PropertyType.Assembly?.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // The same case-insensitive rename rule as in the select
                                        // branch, applied only to plain parameters.
                                        if (!actionMethod.HasIdValue)
                                        {
                                            if (!string.IsNullOrEmpty(actionParamNames[actionIndex]) && parm.Name.ToLower() != actionParamNames[actionIndex].ToLower())
                                                actionMapKeyValues.Add(parm.Name, actionParamNames[actionIndex]);
                                        }
                                        actionMethodParams.Add(parm.Name, parm.ParameterType.FullName + "," + parm.ParameterType.Assembly?.ToString());
                                        // Only plain parameters advance the slot index; a ninth
                                        // one with HasIdValue false indexes past the list and
                                        // throws into the catch.
                                        actionIndex++;
                                    }
                                }
                            }

                            // ParamTypes lists every non-ActionRequest parameter, including
                            // request objects, while RequestJson lists only the request objects'
                            // properties.
                            var actionParamTypes = JsonSerializer.Serialize(actionMethodParams);
                            var actionRequestJson = JsonSerializer.Serialize(actionReqParams);
                            var actionMapValues = JsonSerializer.Serialize(actionMapKeyValues);
                            var actionDataApiMethodProivder = new Requests.MethodProvider()
                            {
                                MethodName = item.Name,
                                UniqueId = actionUniqueId,
                                RequestTypeId = (int)RequestTypes.Action,
                                ParamTypes = actionParamTypes,
                                SystemName = managerType.AssemblyQualifiedName,
                                RequestJson = actionRequestJson
                            };

                            var actionIsmethodValid = SaveMethodProvider(request, actionDataApiMethodProivder);
                            if (actionIsmethodValid.Status == ResponseStatus.Success)
                            {
                                if (actionIsmethodValid.Result.MethodProviderId != 0)
                                {
                                    // The lookup reuses the SelectRequest built at the top of the
                                    // iteration rather than building an action-specific one.
                                    var actionDataApiResponse = GetDataApi(selectRequest, actionUniqueId);
                                    // Same shape as the select record, plus Description, with
                                    // RequestTypeId set to Action.
                                    var actionDataApiRequest = new Requests.DataApi()
                                    {
                                        DataApiId = actionDataApiResponse.Result == null ? 0 : actionDataApiResponse.Result.DataApiId,
                                        MethodProviderId = actionIsmethodValid.Result.MethodProviderId,
                                        UniqueId = actionUniqueId,
                                        RequestTypeId = (int)RequestTypes.Action,
                                        PackageName = actionMethod.PackageName,
                                        ApiName = actionMethod.ApiName,
                                        AppName = actionMethod.AppName,
                                        Description = actionMethod.Description,
                                        ModuleName = actionMethod.ModuleName,
                                        MethodName = actionMethod.MethodName,
                                        ParamName1 = actionMethod.ParamName1 == null ? "" : actionMethod.ParamName1,
                                        ParamName2 = actionMethod.ParamName2 == null ? "" : actionMethod.ParamName2,
                                        ParamName3 = actionMethod.ParamName3 == null ? "" : actionMethod.ParamName3,
                                        ParamName4 = actionMethod.ParamName4 == null ? "" : actionMethod.ParamName4,
                                        ParamName5 = actionMethod.ParamName5 == null ? "" : actionMethod.ParamName5,
                                        ParamName6 = actionMethod.ParamName6 == null ? "" : actionMethod.ParamName6,
                                        ParamName7 = actionMethod.ParamName7 == null ? "" : actionMethod.ParamName7,
                                        ParamName8 = actionMethod.ParamName8 == null ? "" : actionMethod.ParamName8,
                                        ExecutionTypeId = (int)ExecutionTypes.Default,
                                        IsDefault = true,
                                        HasIdValue = actionMethod.HasIdValue,
                                        MappingJson = actionMapValues,
                                        ApiTypeId = (int)DataApiTypes.DataApi,
                                        EnableLog = actionMethod.EnableLog
                                    };

                                    // On success this commits if StartedLocal and continues, so
                                    // the delete check is skipped.
                                    var actionDataApiIsValid = SaveDataApi(request, actionDataApiRequest);
                                    if (actionDataApiIsValid.Status == ResponseStatus.Success)
                                    {
                                        if (tscope.StartedLocal)
                                            request.CommitTransaction();

                                        continue;
                                    }
                                    else
                                    {
                                        // As in the select branch, a failure rolls back and then
                                        // falls through to the delete check.
                                        if (tscope.StartedLocal)
                                            request.RollbackTransaction();
                                    }
                                }
                            }
                            else
                            {
                                // The provider save failed, so no data API record is attempted for
                                // this attribute.
                                if (tscope.StartedLocal)
                                    request.RollbackTransaction();
                            }
                        }

                        // Reached only when neither the select nor the action branch ended with a
                        // successful save and continue.
                        var deleteTryMethod = item.GetCustomAttributes()
                            .Where(x => x is DeleteMethodAttribute)
                            .Select(x => x)
                            .FirstOrDefault();

                        if (deleteTryMethod != null)
                        {
                            var deleteMethod = deleteTryMethod as DeleteMethodAttribute;
                            var deleteUniqueId = deleteMethod.UniqueName;

                            // Same rule with the prefix "delete_"; an explicit UniqueName again
                            // takes precedence.
                            if (string.IsNullOrEmpty(deleteUniqueId))
                                deleteUniqueId = "delete_" + managerType.FullName + "_" + deleteMethod.ApiName.Replace(" ", "");

                            var deleteParams = item.GetParameters();
                            var deleteMethodParams = new Dictionary<string, string>();
                            var deleteReqParams = new Dictionary<string, string>();
                            var deleteMapKeyValues = new Dictionary<string, string>();

                            var deleteParamNames = new List<string>()
                            {
                                string.IsNullOrEmpty(deleteMethod.ParamName1)?"":deleteMethod.ParamName1,
                                string.IsNullOrEmpty(deleteMethod.ParamName2)?"":deleteMethod.ParamName2,
                                string.IsNullOrEmpty(deleteMethod.ParamName3)?"":deleteMethod.ParamName3,
                                string.IsNullOrEmpty(deleteMethod.ParamName4)?"":deleteMethod.ParamName4,
                                string.IsNullOrEmpty(deleteMethod.ParamName5)?"":deleteMethod.ParamName5,
                                string.IsNullOrEmpty(deleteMethod.ParamName6)?"":deleteMethod.ParamName6,
                                string.IsNullOrEmpty(deleteMethod.ParamName7)?"":deleteMethod.ParamName7,
                                string.IsNullOrEmpty(deleteMethod.ParamName8)?"":deleteMethod.ParamName8
                            };

                            int deleteIndex = 0;
                            // Delete parameters get no request-object expansion: every parameter
                            // other than ActionRequest takes a name slot in declaration order.
                            foreach (var parm in deleteParams)
                            {
                                // Like the action branch, only ActionRequest parameters are
                                // excluded.
                                if (parm.ParameterType != typeof(ActionRequest))
                                {
                                    if (!deleteMethod.HasIdValue)
                                    {
                                        if (!string.IsNullOrEmpty(deleteParamNames[deleteIndex]) && parm.Name.ToLower() != deleteParamNames[deleteIndex].ToLower())
                                            deleteMapKeyValues.Add(parm.Name, deleteParamNames[deleteIndex]);
                                    }
                                    // Request-object parameters are recorded here by type only;
                                    // their properties are never listed.
                                    deleteMethodParams.Add(parm.Name, parm.ParameterType.FullName + "," + parm.ParameterType.Assembly?.ToString());
                                    deleteIndex++;
                                }
                            }

                            var deleteParamTypes = JsonSerializer.Serialize(deleteMethodParams);
                            // deleteReqParams is never filled, so RequestJson for delete records
                            // is always "{}".
                            var deleteRequestJson = JsonSerializer.Serialize(deleteReqParams);
                            var deleteMapValues = JsonSerializer.Serialize(deleteMapKeyValues);
                            var deleteDataApiMethodProivder = new Requests.MethodProvider()
                            {
                                MethodName = item.Name,
                                UniqueId = deleteUniqueId,
                                RequestTypeId = (int)RequestTypes.Delete,
                                ParamTypes = deleteParamTypes,
                                SystemName = managerType.AssemblyQualifiedName,
                                RequestJson = deleteRequestJson
                            };

                            // Follows the same two-step save as the other branches: provider
                            // first, then the data API that points to it.
                            var deleteIsmethodValid = SaveMethodProvider(request, deleteDataApiMethodProivder);
                            if (deleteIsmethodValid.Status == ResponseStatus.Success)
                            {
                                if (deleteIsmethodValid.Result.MethodProviderId != 0)
                                {
                                    // Reuses an existing record's DataApiId when one with this
                                    // unique id exists, and passes 0 otherwise.
                                    var deleteDataApiResponse = GetDataApi(selectRequest, deleteUniqueId);
                                    // Same shape as the action record, including Description, with
                                    // RequestTypeId set to Delete.
                                    var deleteDataApiRequest = new Requests.DataApi()
                                    {
                                        DataApiId = deleteDataApiResponse.Result == null ? 0 : deleteDataApiResponse.Result.DataApiId,
                                        MethodProviderId = deleteIsmethodValid.Result.MethodProviderId,
                                        UniqueId = deleteUniqueId,
                                        RequestTypeId = (int)RequestTypes.Delete,
                                        PackageName = deleteMethod.PackageName,
                                        ApiName = deleteMethod.ApiName,
                                        AppName = deleteMethod.AppName,
                                        Description = deleteMethod.Description,
                                        ModuleName = deleteMethod.ModuleName,
                                        MethodName = deleteMethod.MethodName,
                                        ParamName1 = deleteMethod.ParamName1 == null ? "" : deleteMethod.ParamName1,
                                        ParamName2 = deleteMethod.ParamName2 == null ? "" : deleteMethod.ParamName2,
                                        ParamName3 = deleteMethod.ParamName3 == null ? "" : deleteMethod.ParamName3,
                                        ParamName4 = deleteMethod.ParamName4 == null ? "" : deleteMethod.ParamName4,
                                        ParamName5 = deleteMethod.ParamName5 == null ? "" : deleteMethod.ParamName5,
                                        ParamName6 = deleteMethod.ParamName6 == null ? "" : deleteMethod.ParamName6,
                                        ParamName7 = deleteMethod.ParamName7 == null ? "" : deleteMethod.ParamName7,
                                        ParamName8 = deleteMethod.ParamName8 == null ? "" : deleteMethod.ParamName8,
                                        ExecutionTypeId = (int)ExecutionTypes.Default,
                                        IsDefault = true,
                                        HasIdValue = deleteMethod.HasIdValue,
                                        MappingJson = deleteMapValues,
                                        ApiTypeId = (int)DataApiTypes.DataApi,
                                        EnableLog = deleteMethod.EnableLog
                                    };

                                    // Success commits if StartedLocal and continues; failure falls
                                    // through to the closing commit below.
                                    var deleteDataApiIsValid = SaveDataApi(request, deleteDataApiRequest);
                                    if (deleteDataApiIsValid.Status == ResponseStatus.Success)
                                    {
                                        if (tscope.StartedLocal)
                                            request.CommitTransaction();

                                        continue;
                                    }
                                    else
                                    {
                                        // After this rollback, control still reaches the commit at
                                        // the end of the try block.
                                        if (tscope.StartedLocal)
                                            request.RollbackTransaction();
                                    }
                                }
                            }
                            else
                            {
                                // A failed provider save leaves this method with no delete
                                // registration, and control falls through to the final commit.
                                if (tscope.StartedLocal)
                                    request.RollbackTransaction();
                            }
                        }
                        // Reached by methods with none of the three attributes, and by attribute
                        // branches that did not continue (provider id 0 or a failed save).
                        if (tscope.StartedLocal)
                            request.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        // Entries use the type's short Name, for example "OrderManager -
                        // GetOrders". Any exception from reflection, instance creation, slot
                        // indexing or the saves lands here.
                        errors.Add($"{managerType.Name} - {item.Name}");
                        if (tscope.StartedLocal)
                            request.RollbackTransaction();
                        // Rolling back and continuing means one failing method does not stop the
                        // remaining methods from being registered.
                        continue;
                    }
                }
            }
            else
                errors.Add($"{Manager} - Not Found");

            // DataApiList is replaced with an empty list on every call, whether or not errors
            // occurred and even when the type was not found.
            DataApiList = new List<DataApiOptions>();

            // Both outcomes carry the message "Refreshed"; only the error response includes the
            // collected entries.
            if (errors.Count == 0)
                return ActionResponse.CreateSuccessResponse("Refreshed");
            else
                return ActionResponse.CreateErrorResponse("Refreshed", errors);
        }
    }
}
