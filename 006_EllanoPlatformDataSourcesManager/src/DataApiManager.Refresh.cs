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

namespace Ellano.Platform.DataSources.Managers
{
    /// <summary>
    /// Data API Manager
    /// </summary>
    /// <seealso cref="Ellano.Platform.Managers.IManager" />
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        /// <summary>
        /// Registers a data API for each public method of the named type that has a select, action
        /// or delete attribute. Each method gets its own transaction. The response is an error
        /// listing "Type - Method" for every failure, or "Manager - Not Found" if the type cannot
        /// be resolved.
        /// </summary>
        public ActionResponse RefreshDataApis(ActionRequest request, string Manager)
        {
            var ErrorCommand = new List<String>();
            // An unqualified name resolves only against the calling assembly and the core library,
            // and any other name returns null.
            var type = Type.GetType(Manager);

            if (type != null)
            {
                MethodInfo[] methods = type.GetMethods();
                foreach (MethodInfo method in methods)
                {
                    int RequestType = 0;
                    object attribute = null;
                    IEnumerable<Attribute> attributes = method.GetCustomAttributes();
                    // The checks run in order select, action, delete, so a method marked with more
                    // than one attribute is registered under the first match. RequestType is 2, 3
                    // or 5 to match.
                    Attribute atr = attributes.Where(x=> x is SelectMethodAttribute).Select(x => x).FirstOrDefault();
                    if (atr != null)
                    {

                        attribute = atr as SelectMethodAttribute;
                        RequestType = 2;


                    }
                    else if (atr == null)
                    {
                        atr = attributes.Where(x => x is ActionMethodAttribute).Select(x => x).FirstOrDefault();
                        attribute = atr as  ActionMethodAttribute;
                        RequestType = 3;
                    }
                    if (atr == null)
                    {
                        atr = attributes.Where(x => x is DeleteMethodAttribute).Select(x => x).FirstOrDefault();
                        attribute = atr as DeleteMethodAttribute;
                        RequestType = 5;
                    }

                    if (atr != null)
                    {
                        using (RequestTransaction transaction = request.BeginTransaction())
                        {
                            try
                            {

                            SelectRequest selectRequest = SelectRequest.FromRequest(request);

                            var uniqueName = ((dynamic)attribute).UniqueName;
                            if (String.IsNullOrEmpty(uniqueName))
                                uniqueName = type.FullName + method.Name + "_" + ((dynamic)attribute).ApiName.Replace(" ", "");

                            ParameterInfo[] param1 = method.GetParameters();
                            Dictionary<string, string> ParamTypes = new Dictionary<string, string>();
                            Dictionary<string, string> ParamRequests = new Dictionary<string, string>();
                            Dictionary<string, string> ParamRequests2 = new Dictionary<string, string>();
                            List<string> Params = new List<string>();
                            Params.Add(((dynamic)attribute).ParamName1 ?? "");
                            Params.Add(((dynamic)attribute).ParamName2 ?? "");
                            Params.Add(((dynamic)attribute).ParamName3 ?? "");
                            Params.Add(((dynamic)attribute).ParamName4 ?? "");
                            Params.Add(((dynamic)attribute).ParamName5 ?? "");
                            Params.Add(((dynamic)attribute).ParamName6 ?? "");
                            Params.Add(((dynamic)attribute).ParamName7 ?? "");
                            Params.Add(((dynamic)attribute).ParamName8 ?? "");

                            List<string> Paramss = Params;
                            // paramIndex advances only for plain parameters, so request-type
                            // parameters do not use up a ParamName slot. A ninth plain parameter
                            // indexes past the eight slots, and the catch below records that as a
                            // failure.
                            int paramIndex = 0;
                            foreach (ParameterInfo item in param1)
                            {
                                if (item.ParameterType != typeof(ActionRequest) & item.ParameterType != typeof(SelectRequest))
                                {
                                    // Only direct subclasses of BaseRequest match here. They need
                                    // a parameterless constructor, and their public properties
                                    // become the request shape. If two such parameters share a
                                    // property name, Add throws and the method is recorded as
                                    // failed.
                                    if (item.ParameterType.BaseType == typeof(BaseRequest))
                                    {
                                        ParamTypes.Add(item.Name, item.ParameterType.FullName + "," + item.ParameterType.Assembly);
                                        object BaseRequest = Activator.CreateInstance(item.ParameterType);
                                        PropertyInfo[] properties = BaseRequest.GetType().GetProperties();
                                        foreach (PropertyInfo p1 in properties)
                                        {
                                            ParamRequests.Add(p1.Name, p1.PropertyType.FullName + "," + p1.PropertyType.Assembly);
                                        }
                                    }
                                    else
                                    {
                                        // A mapping is stored only when HasIdValue is false and
                                        // the attribute name is non-empty and differs from the
                                        // parameter name, ignoring case. For example, parameter
                                        // "orderId" with ParamName1 "id" maps orderId to id, but
                                        // with ParamName1 "OrderID" nothing is stored.
                                        if (((dynamic)attribute).HasIdValue == false)
                                            if (!String.IsNullOrEmpty(Paramss[paramIndex]) && item.Name.ToLower() != Paramss[paramIndex].ToLower()) ParamRequests2.Add(item.Name, Paramss[paramIndex]);
                                        ParamTypes.Add(item.Name, item.ParameterType.FullName + "," + item.ParameterType.Assembly);
                                        paramIndex++;
                                    }
                                }
                            }



                            string Request2 = JsonSerializer.Serialize(ParamTypes);
                            string Request3 = JsonSerializer.Serialize(ParamRequests);
                            string Request4 = JsonSerializer.Serialize(ParamRequests2);

                            Requests.MethodProvider methodProvider = new Requests.MethodProvider()
                            {
                                MethodName = method.Name,
                                UniqueId = uniqueName,
                                RequestTypeId = RequestType,
                                ParamTypes = Request2,
                                SystemName = type.AssemblyQualifiedName,
                                RequestJson = Request3
                            };

                            // The method provider is saved first because the data API entry needs
                            // its id.
                            ActionResponse<Infos.MethodProvider> response1 = SaveMethodProvider(request, methodProvider);
                            if (response1.Status == ResponseStatus.Success)
                            {
                                // A zero id means no save happened. Nothing is committed or rolled
                                // back here, and no error is recorded.
                                if (response1.Result.MethodProviderId != 0)
                                    {
                                        // An existing entry with the same unique name keeps its
                                        // DataApiId, so the save updates it. Otherwise the id is 0
                                        // and a new entry is created.
                                        var result2 = this.GetDataApi(selectRequest, uniqueName);
                                        Requests.DataApi info2 = new Requests.DataApi()
                                        {
                                            DataApiId = result2.Result?.DataApiId ?? 0,
                                            MethodProviderId = response1.Result.MethodProviderId,
                                            UniqueId = uniqueName,
                                            RequestTypeId = RequestType,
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
                                            ExecutionTypeId = 1,
                                            IsDefault = true,
                                            HasIdValue = ((dynamic)attribute).HasIdValue,
                                            MappingJson = Request4,
                                            ApiTypeId = 1,
                                            EnableLog = ((dynamic)attribute).EnableLog
                                        };

                                    ActionResponse<Infos.DataApi> response2 = SaveDataApi(request, info2);
                                    if (response2.Status == ResponseStatus.Success)
                                    {
                                        // Commit and rollback happen only when this transaction
                                        // was started here. An outer transaction is left for its
                                        // owner to finish.
                                        if (transaction.StartedLocal) request.CommitTransaction();
                                    }
                                    else
                                    {
                                        if (transaction.StartedLocal) request.RollbackTransaction();
                                        ErrorCommand.Add(type.Name + " - " + method.Name);
                                    }

                                }
                            }
                            else
                            {
                                if (transaction.StartedLocal) request.RollbackTransaction();
                                    ErrorCommand.Add(type.Name + " - " + method.Name);
                            }
                        }
                        catch (Exception)
                        {
                            ErrorCommand.Add(type.Name + " - " + method.Name);
                            if (transaction.StartedLocal) request.RollbackTransaction();
                            continue;
                        }
                       }
                    }
                }
            }
            else
                ErrorCommand.Add(Manager + " - Not Found");

            // The list is replaced even when some methods failed to register.
            DataApiList = new List<DataApiOptions>();

            ActionResponse result = ErrorCommand.Count == 0 ? ActionResponse.CreateSuccessResponse("Refreshed") : ActionResponse.CreateErrorResponse("Refreshed", ErrorCommand);
            return result;
        }
    }
}
