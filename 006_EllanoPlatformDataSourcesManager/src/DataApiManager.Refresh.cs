/*
 * Scans a type named by a string for public methods marked with a select, action or delete
 * attribute, and registers each marked method as a method provider plus a data API record. For
 * each such method it builds JSON descriptions of the plain parameter types, the properties of any
 * request-object parameter, and any parameter names that differ from the attribute's names. It
 * saves the method provider first and then the data API that points at its id, in one transaction
 * per method. A failure is added to an error list as "Type - Method" and the scan moves on to the
 * next method. At the end the DataApiList field is set to an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Reflection;
using System.Text.Json;
using Ellano.Platform.Infos;
using Ellano.Platform.Managers;
using Ellano.Platform.Utilities;
using Ellano.Platform.Data;
using Ellano.Platform.Objects;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.DataSources.Managers;
using Ellano.Platform.DataSources.Requests;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.Enums;

namespace Ellano.Platform.DataSources.Managers
{
    /// <summary>
    /// Data API Manager
    /// </summary>
    /// <seealso cref="Ellano.Platform.Managers.IManager" />
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        /// <summary>
        /// Manager is resolved with Type.GetType, so a type outside the calling assembly and the
        /// core library must be given by its assembly-qualified name.
        /// </summary>
        public ActionResponse RefreshDataApis(ActionRequest request, string Manager)
        {
            var errors = new List<String>();
            // This overload returns null instead of throwing when the name is not found; the else
            // branch at the end records that case.
            var type = Type.GetType(Manager);

            if (type != null)
            {
                // GetMethods returns only public methods, inherited ones included, so a marked
                // non-public method is never registered.
                MethodInfo[] methods = type.GetMethods();
                foreach (MethodInfo method in methods)
                {
                    int requestTypeId = 0;
                    object attribute = null;
                    IEnumerable<Attribute> attributes = method.GetCustomAttributes();
                    // The checks run in order select, action, delete, so a method marked with more
                    // than one attribute is registered under the first match. The request type is
                    // Select, Action or Delete to match.
                    Attribute methodAttribute = attributes.Where(x=> x is SelectMethodAttribute).Select(x => x).FirstOrDefault();
                    if (methodAttribute != null)
                    {

                        attribute = methodAttribute as SelectMethodAttribute;
                        requestTypeId = (int)RequestType.Select;


                    }
                    else if (methodAttribute == null)
                    {
                        // requestTypeId is set to Action even when no action attribute is found.
                        // The delete check below then overwrites it, and if nothing matches,
                        // methodAttribute stays null and the method is skipped.
                        methodAttribute = attributes.Where(x => x is ActionMethodAttribute).Select(x => x).FirstOrDefault();
                        attribute = methodAttribute as  ActionMethodAttribute;
                        requestTypeId = (int)RequestType.Action;
                    }
                    if (methodAttribute == null)
                    {
                        methodAttribute = attributes.Where(x => x is DeleteMethodAttribute).Select(x => x).FirstOrDefault();
                        attribute = methodAttribute as DeleteMethodAttribute;
                        requestTypeId = (int)RequestType.Delete;
                    }

                    if (methodAttribute != null)
                    {
                        // Each method gets its own transaction, so a failing method does not undo
                        // methods registered before it.
                        using (RequestTransaction transaction = request.BeginTransaction())
                        {
                            try
                            {

                            // selectRequest is used only to look up an existing data API by unique
                            // id.
                            SelectRequest selectRequest = SelectRequest.FromRequest(request);

                            // attribute is typed as object, so its members are read through
                            // dynamic. Whichever attribute type matched must expose every member
                            // read below, or the runtime binder exception ends up in the catch.
                            var uniqueName = ((dynamic)attribute).UniqueName;
                            if (String.IsNullOrEmpty(uniqueName))
                                uniqueName = type.FullName + method.Name + "_" + ((dynamic)attribute).ApiName.Replace(" ", "");

                            ParameterInfo[] parameters = method.GetParameters();
                            Dictionary<string, string> paramTypes = new Dictionary<string, string>();
                            Dictionary<string, string> requestProperties = new Dictionary<string, string>();
                            Dictionary<string, string> paramMappings = new Dictionary<string, string>();
                            List<string> paramNames = new List<string>();
                            // There are always eight slots, and a null name becomes "", so the
                            // index lookups below always get a string.
                            paramNames.Add(((dynamic)attribute).ParamName1 ?? "");
                            paramNames.Add(((dynamic)attribute).ParamName2 ?? "");
                            paramNames.Add(((dynamic)attribute).ParamName3 ?? "");
                            paramNames.Add(((dynamic)attribute).ParamName4 ?? "");
                            paramNames.Add(((dynamic)attribute).ParamName5 ?? "");
                            paramNames.Add(((dynamic)attribute).ParamName6 ?? "");
                            paramNames.Add(((dynamic)attribute).ParamName7 ?? "");
                            paramNames.Add(((dynamic)attribute).ParamName8 ?? "");

                            int paramIndex = 0;
                            foreach (ParameterInfo parameter in parameters)
                            {
                                // ActionRequest and SelectRequest parameters are skipped entirely
                                // and do not use up a name slot.
                                if (parameter.ParameterType != typeof(ActionRequest) & parameter.ParameterType != typeof(SelectRequest))
                                {
                                    // Only a type whose direct base is BaseRequest counts as a
                                    // request object; a deeper subclass takes the else branch as a
                                    // plain parameter.
                                    if (parameter.ParameterType.BaseType == typeof(BaseRequest))
                                    {
                                        paramTypes.Add(parameter.Name, parameter.ParameterType.FullName + "," + parameter.ParameterType.Assembly);
                                        // The parameter type needs a public parameterless
                                        // constructor, otherwise the exception goes to the catch
                                        // and the method is recorded as an error.
                                        object requestInstance = Activator.CreateInstance(parameter.ParameterType);
                                        PropertyInfo[] properties = requestInstance.GetType().GetProperties();
                                        foreach (PropertyInfo property in properties)
                                        {
                                            // If two request-object parameters share a property
                                            // name, Add throws and the method is recorded as an
                                            // error.
                                            requestProperties.Add(property.Name, property.PropertyType.FullName + "," + property.PropertyType.Assembly);
                                        }
                                    }
                                    else
                                    {
                                        // Slots are matched by position among plain parameters.
                                        // For (SelectRequest r, int orderId, string code) with
                                        // ParamName1 "id" and ParamName2 "Code", orderId maps to
                                        // id, and code gets no entry because the names match
                                        // ignoring case. With HasIdValue false, a ninth plain
                                        // parameter indexes past the list and the exception goes
                                        // to the catch.
                                        if (((dynamic)attribute).HasIdValue == false)
                                            if (!String.IsNullOrEmpty(paramNames[paramIndex]) && parameter.Name.ToLower() != paramNames[paramIndex].ToLower()) paramMappings.Add(parameter.Name, paramNames[paramIndex]);
                                        paramTypes.Add(parameter.Name, parameter.ParameterType.FullName + "," + parameter.ParameterType.Assembly);
                                        // paramIndex advances for every plain parameter, whether
                                        // or not a mapping was added.
                                        paramIndex++;
                                    }
                                }
                            }



                            // Each JSON object is keyed by parameter or property name, and each
                            // value is a "FullName,Assembly" string.
                            string paramTypesJson = JsonSerializer.Serialize(paramTypes);
                            string requestJson = JsonSerializer.Serialize(requestProperties);
                            string mappingJson = JsonSerializer.Serialize(paramMappings);

                            Requests.MethodProvider methodProvider = new Requests.MethodProvider()
                            {
                                MethodName = method.Name,
                                UniqueId = uniqueName,
                                RequestTypeId = requestTypeId,
                                ParamTypes = paramTypesJson,
                                SystemName = type.AssemblyQualifiedName,
                                RequestJson = requestJson
                            };

                            // The method provider is saved first because the data API record needs
                            // its MethodProviderId.
                            ActionResponse<Infos.MethodProvider> methodProviderResponse = SaveMethodProvider(request, methodProvider);
                            if (methodProviderResponse.Status == ResponseStatus.Success)
                            {
                                if (methodProviderResponse.Result.MethodProviderId != 0)
                                    {
                                        // DataApiId stays 0 when no record has this unique id;
                                        // otherwise the existing id is passed to SaveDataApi.
                                        var existingDataApi = this.GetDataApi(selectRequest, uniqueName);
                                        Requests.DataApi dataApi = new Requests.DataApi()
                                        {
                                            DataApiId = existingDataApi.Result?.DataApiId ?? 0,
                                            MethodProviderId = methodProviderResponse.Result.MethodProviderId,
                                            UniqueId = uniqueName,
                                            RequestTypeId = requestTypeId,
                                            PackageName = ((dynamic)attribute).PackageName,
                                            ApiName = ((dynamic)attribute).ApiName,
                                            AppName = ((dynamic)attribute).AppName,
                                            Description = ((dynamic)attribute).Description,
                                            ModuleName = ((dynamic)attribute).ModuleName,
                                            MethodName = ((dynamic)attribute).MethodName,
                                            ParamName1 = ((dynamic)attribute).ParamName1 ?? "",
                                            ParamName2 = ((dynamic)attribute).ParamName2 ?? "",
                                            ParamName3 = ((dynamic)attribute).ParamName3 ?? "",
                                            ParamName4 = ((dynamic)attribute).ParamName4 ?? "",
                                            ParamName5 = ((dynamic)attribute).ParamName5 ?? "",
                                            ParamName6 = ((dynamic)attribute).ParamName6 ?? "",
                                            ParamName7 = ((dynamic)attribute).ParamName7 ?? "",
                                            ParamName8 = ((dynamic)attribute).ParamName8 ?? "",
                                            ExecutionTypeId = (int)ExecutionType.Method,
                                            IsDefault = true,
                                            HasIdValue = ((dynamic)attribute).HasIdValue,
                                            MappingJson = mappingJson,
                                            ApiTypeId = (int)ApiType.DataApi,
                                            EnableLog = ((dynamic)attribute).EnableLog
                                        };

                                    ActionResponse<Infos.DataApi> dataApiResponse = SaveDataApi(request, dataApi);
                                    if (dataApiResponse.Status == ResponseStatus.Success)
                                    {
                                        // Commit and rollback run only when
                                        // transaction.StartedLocal is true.
                                        if (transaction.StartedLocal) request.CommitTransaction();
                                    }
                                    else
                                    {
                                        if (transaction.StartedLocal) request.RollbackTransaction();
                                        errors.Add(type.Name + " - " + method.Name);
                                    }

                                }
                            }
                            else
                            {
                                // A failed method-provider save rolls back and records the method;
                                // no data API is attempted.
                                if (transaction.StartedLocal) request.RollbackTransaction();
                                    errors.Add(type.Name + " - " + method.Name);
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception for this method, whether from reflection, dynamic
                            // binding or a save, is recorded and rolled back, and the loop goes on
                            // with the next method.
                            errors.Add(type.Name + " - " + method.Name);
                            if (transaction.StartedLocal) request.RollbackTransaction();
                            continue;
                        }
                       }
                    }
                }
            }
            else
                errors.Add(Manager + " - Not Found");

            // This runs after every refresh, whether or not errors were collected.
            DataApiList = new List<DataApiOptions>();

            // Both outcomes carry the message "Refreshed"; the error response also lists entries
            // of the form "Type - Method" or "Manager - Not Found".
            return errors.Count == 0 ? ActionResponse.CreateSuccessResponse("Refreshed") : ActionResponse.CreateErrorResponse("Refreshed", errors);
        }
    }
}
