/*
 * Looks up and lists data API records and method providers by adding filter expressions to the
 * caller's SelectRequest and handing that request to the inherited GetSingle and GetList. Most
 * lookups read the request's current filter, AND their own conditions onto it and write it back,
 * so the request object carries every condition added by earlier calls. Execution data lookup
 * fetches a DataApi and then fills in names from the form or report it points to, using managers
 * resolved from the dependency container. The autocomplete methods turn provider rows, system
 * names or reflected IManager types into Option lists, with a "No Data found" placeholder when
 * nothing matches. RefreshDataApis walks every IManager type, refreshes each one, gathers their
 * errors and then resets DataApiList.
 */
using Ellano.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using Ellano.Data.Expressions;
using Ellano.Data.Sql;
using Ellano.Dependency;
using Ellano.Platform.Analytics.Infos;
using Ellano.Platform.Analytics.Managers;
using Ellano.Core.Helpers.AutoComplete;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Attributes;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.DataSources.Entities;
using Ellano.Platform.DataSources.Infos;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Forms.Managers;
using Ellano.Platform.Managers;

namespace Ellano.Platform.DataSources.Managers
{
    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        /// <summary>
        /// Finds a data API by its full signature: package, app, module and method names, request
        /// type, the HasIdValue flag, and the parameter names matched slot by slot against columns
        /// paramname1 to paramname8.
        /// </summary>
        public SelectResponse<DataApi> GetDataApi(SelectRequest request, string PackageName, string AppName, string ModuleName, string MethodName, IDictionary<string, object> Parameters, int RequestTypeId, bool HasIdvalue)
        {
            Exp exp = request.Filter();
            exp = exp & Exp.EqString(DataApi.Property.PackageName.ToString(), PackageName);
            exp = exp & Exp.EqString(DataApi.Property.AppName.ToString(), AppName);
            exp = exp & Exp.EqString(DataApi.Property.ModuleName.ToString(), ModuleName);
            exp = exp & Exp.EqString(DataApi.Property.MethodName.ToString(), MethodName);
            exp = exp & Exp.Eq(DataApi.Property.RequestTypeId.ToString(), RequestTypeId);
            exp = exp & Exp.Eq(DataApi.Property.HasIdValue.ToString(), HasIdvalue);
            // Counts how many parameter slots the supplied keys fill, so the loop below knows
            // where the empty slots begin.
            int i = 0;
            if (Parameters != null)
            {
                // Keys fill the slots in the dictionary's enumeration order, so the key order must
                // match the stored order. For example, keys "id" and "name" require paramname1 =
                // "id" and paramname2 = "name".
                foreach (string key in Parameters.Keys)
                {
                    i++;
                    exp = exp & Exp.EqString("paramname" + i, key);
                }
            }
            // Every remaining slot up to 8 must hold an empty string, so a call with fewer
            // parameters does not match an API that declares more. With the two keys above,
            // paramname3 to paramname8 must all be "".
            for (int j = i + 1; j <= 8; j++)
            {
                exp = exp & Exp.EqString("paramname" + j, "");
            }

            // The combined filter is written back onto the caller's request before the single-row
            // read.
            request.Filter(exp);
            return GetSingle<DataApi>(request);
        }

        [SelectMethod(ApiName = "Get DataApi", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "get", Description = "To get dataapi by id", UniqueName = "ellano_platform_dataapis_getdataapi", HasIdValue = true)]
        public SelectResponse<DataApi> GetDataApi(SelectRequest request, long DataApiId)
        {
            Exp exp = request.Filter();
            // Adds an exact match on the primary key to whatever filter the request already
            // carries.
            exp = exp & Exp.Eq(DataApi.Property.DataApiId.ToString(), DataApiId);
            request.Filter(exp);
            return GetSingle<DataApi>(request);
        }

        [SelectMethod(ApiName = "Get DataApi Execution Data", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "getdataapiexecutiondata", Description = "To get dataapiexecutiondata by id", UniqueName = "ellano_platform_dataapis_getdataapiexecutiondata", HasIdValue = true)]
        public SelectResponse<DataApi> GetDataApiExecutionData(SelectRequest request, long DataApiId)
        {
            // Both managers are resolved from the container on every call, not held as fields.
            IFormManager formManager = DependencyConfig.Resolve<IFormManager>();
            IReportManager reportManager = DependencyConfig.Resolve<IReportManager>();
            Exp exp = request.Filter();
            // GetDataApi writes its DataApiId condition onto this same request object, and that
            // object is then passed on to the form and report lookups below.
            SelectResponse<DataApi> response = GetDataApi(request, DataApiId);
            if (response.Result != null)
            {
                // IdValue holds the id of the linked form or report, depending on ExecutionTypeId,
                // and is converted to a long before the lookup.
                if (response.Result.ExecutionTypeId == (int)ExecutionType.Form)
                {
                    SelectResponse<Form> formresponse = formManager.GetForm(request, Convert.ToInt64(response.Result.IdValue));
                    // If the linked form is not found, the DataApi is still returned, just without
                    // the form name and unique id.
                    if (formresponse.Result != null)
                    {
                        response.Result.FormName = formresponse.Result.FormName;
                        response.Result.FormUniqueId = formresponse.Result.FormUniqueId;
                    }
                }
                else if (response.Result.ExecutionTypeId == (int)ExecutionType.Report)
                {
                    SelectResponse<Report> reportResponse = reportManager.GetReport(request, Convert.ToInt64(response.Result.IdValue));
                    if (reportResponse.Result != null)
                    {
                        response.Result.ReportName = reportResponse.Result.ReportName;
                        response.Result.ReportUniqueId = reportResponse.Result.UniqueId;
                    }
                }
                // Any other execution type is returned as stored, with no extra names filled in.
                return response;
            }
            else
                return SelectResponse<DataApi>.CreateErrorResponse("Error", "No Data Found");

        }


        [SelectMethod(ApiName = "Get DataApis", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "get", Description = "To get all dataapis", UniqueName = "ellano_platform_dataapis_getdataapis")]
        public SelectResponse<List<DataApi>> GetDataApis(SelectRequest request)
        {
            // Returns every DataApi that matches only the filter the caller has already set on the
            // request.
            return GetList<DataApi>(request);
        }
        public SelectResponse<List<DataApi>> GetDataApis(SelectRequest request, long InstalledAppId)
        {
            Exp exp = request.Filter();
            // Limits the list to the APIs that belong to one installed app.
            exp = exp & Exp.Eq(DataApi.Property.InstalledAppId.ToString(), InstalledAppId);
            request.Filter(exp);
            return GetList<DataApi>(request);
        }

        public SelectResponse<DataApi> GetDataApi(SelectRequest request, string UniqueId)
        {
            Exp exp = request.Filter();
            // Looks up a single DataApi by its UniqueId instead of its numeric key.
            exp = exp & Exp.Eq(DataApi.Property.UniqueId.ToString(), UniqueId);
            request.Filter(exp);
            return GetSingle<DataApi>(request);
        }

        [DeleteMethod(ApiName = "Delete DataApi", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "delete", ParamName1 = "id", Description = "To delete dataapi by id", UniqueName = "ellano_platform_dataapis_deletedataapis")]
        public ActionResponse Delete(ActionRequest request, long Id)
        {
            // The existence check and the delete share one request transaction.
            using (RequestTransaction transaction = request.BeginTransaction())
            {
                // Builds a select request from the action request so the existing lookup can be
                // reused before deleting.
                SelectRequest selectRequest = SelectRequest.FromRequest(request);
                SelectResponse<DataApi> response = GetDataApi(selectRequest, Id);
                // The early error returns leave the using block without committing, so the
                // transaction is disposed with no commit.
                if (response.Result == null)
                {
                    return ActionResponse.CreateErrorResponse("Error", "No Data Found");
                }
                // Records flagged IsDefault are system generated and cannot be deleted through
                // this method.
                if (response.Result.IsDefault)
                {
                    return ActionResponse.CreateErrorResponse("1", "Error: It is System generated DataApi");
                }
                _repository.Delete<DataApiEntity>(request, Id);
                // Commits only when this call started the transaction; if the caller already had
                // one open, committing is left to the caller.
                if (transaction.StartedLocal) request.CommitTransaction();
                return ActionResponse.CreateSuccessResponse("Deleted", null);
            }
        }

        [SelectMethod(ApiName = "Get Properties", PackageName = "ellano", ParamName1 = "paramtype", AppName = "platform", ModuleName = "dataapis", MethodName = "getproperties", Description = "To get properties", UniqueName = "ellano_platform_dataapis_getproperties")]
        public SelectResponse<string> GetProperties(SelectRequest srequest, string paramType)
        {
            Dictionary<string, string> datatype = new Dictionary<string, string>();
            // Type.GetType with both flags true throws when the name cannot be resolved and
            // ignores case. Types outside the calling assembly and the core library need an
            // assembly-qualified name.
            System.Type objtype = System.Type.GetType(paramType, true, true);
            System.Reflection.PropertyInfo[] properties = objtype.GetProperties();
            foreach (System.Reflection.PropertyInfo property in properties)
            {
                // Maps each public property name to its type's full name, a comma, and the
                // assembly's display name. For example, an int property "Count" maps to
                // "System.Int32," followed by the core library's full name. Dictionary.Add throws
                // if the same name appears twice.
                datatype.Add(property.Name, property.PropertyType.FullName + "," + property.PropertyType.Assembly);
            }
            // The map is returned as a single JSON object string in Result.
            string datatypejson = JsonSerializer.Serialize(datatype);


            SelectResponse<string> response = new SelectResponse<string>();
            response.Result = datatypejson;
            return response;
        }


        [SelectMethod(ApiName = "Get MethodProvider", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "getmethodprovider", Description = "To get method provider by id", UniqueName = "ellano_platform_dataapis_getmethodprovider", ParamName1 = "methodproviderid")]
        public SelectResponse<MethodProvider> GetMethodProvider(SelectRequest request, long MethodProviderId)
        {
            Exp exp = request.Filter();
            // Looks up a method provider by its numeric id, added to the caller's existing filter.
            exp = exp & Exp.Eq(MethodProvider.Property.MethodProviderId.ToString(), MethodProviderId);
            request.Filter(exp);
            return GetSingle<MethodProvider>(request);
        }
        public SelectResponse<MethodProvider> GetMethodProvider(SelectRequest request, string UniqueId)
        {
            Exp exp = request.Filter();
            // Same lookup as above, keyed by UniqueId.
            exp = exp & Exp.Eq(MethodProvider.Property.UniqueId.ToString(), UniqueId);
            request.Filter(exp);
            return GetSingle<MethodProvider>(request);
        }

        [SelectMethod(ApiName = "Get MethodProviders", ParamName1 = "systemname", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "getmethodproviders", Description = "To get all method providers using systemname", UniqueName = "ellano_platform_dataapis_getmethodproviders")]
        public SelectResponse<List<MethodProvider>> GetMethodProviders(SelectRequest request, string SystemName)
        {
            Exp exp = request.Filter();
            // Lists all providers registered under one system name.
            exp = exp & Exp.Eq(MethodProvider.Property.SystemName.ToString(), SystemName);
            request.Filter(exp);
            return GetList<MethodProvider>(request);
        }

        [SelectMethod(ApiName = "Get MethodProviders", ParamName1 = "systemname", ParamName2 = "requesttypeid", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "getmethodproviders", Description = "To get all method providers using systemname and requesttypeid", UniqueName = "ellano_platform_dataapis_getmethodprovidersbyrequesttypeid")]
        public SelectResponse<List<MethodProvider>> GetMethodProviders(SelectRequest request, string SystemName, int RequestTypeId)
        {
            Exp exp = request.Filter();
            // Both conditions go in one And group, which is then ANDed onto the existing filter.
            exp = exp & Exp.And(Exp.Eq(MethodProvider.Property.SystemName.ToString(), SystemName), Exp.Eq(MethodProvider.Property.RequestTypeId.ToString(), RequestTypeId));
            request.Filter(exp);
            return GetList<MethodProvider>(request);
        }
        [SelectMethod(ApiName = "Get Method Providers AutoComplete", AppName = "platform", Description = "To Get method providers", UniqueName = "ellano_platform_dataapis_getmethodproviderautocomplete", MethodName = "methodproviderautocomplete", ModuleName = "dataapis", PackageName = "ellano", ParamName1 = "systemname", ParamName2 = "term", ParamName3 = "authtoken")]
        public SelectResponse<List<Option>> MethodProviderAutoComplete(SelectRequest srequest, string systemname, string term, string authtoken)
        {
            // A null or empty term, or the literal text "undefined", adds no name filter, so the
            // first page of providers is returned.
            if (!String.IsNullOrEmpty(term) && term != "undefined")
            {
                Exp exp = srequest.Filter();
                exp &= Exp.Like(MethodProvider.Property.MethodName.ToString(), term);
                srequest.Filter(exp);
            }
            // Requests the first page of ten rows.
            srequest.SetPaging(0, 10);
            // The system name condition is ANDed on top of the term filter and any conditions the
            // caller set earlier.
            SelectResponse<List<MethodProvider>> response = GetMethodProviders(srequest, systemname);
            var providers = response.Result;
            foreach (var provider in providers)
            {
                // ParamTypes is stored as a JSON object of parameter name to type name. Here it is
                // overwritten in place with just the names joined by commas, and a null value
                // becomes "".
                var paramtypes = provider.ParamTypes != null ? JsonSerializer.Deserialize(provider.ParamTypes, typeof(Dictionary<string, string>)) as Dictionary<string, string> : null;
                provider.ParamTypes = "";
                if (paramtypes != null)
                {
                    foreach (string key in paramtypes.Keys)
                    {
                        provider.ParamTypes = provider.ParamTypes + key + ",";
                    }
                }
                // Strips the trailing comma left by the loop. For example, {"id":…,"name":…}
                // builds "id,name," and ends as "id,name".
                if (provider.ParamTypes.Contains(','))
                {
                    provider.ParamTypes = provider.ParamTypes.Remove(provider.ParamTypes.Length - 1, 1);
                }
            }

            List<Option> options = new List<Option>();
            // Each option shows the method with its parameter names, such as "get(id,name)", and
            // carries the provider id as its value.
            if (response.Result.Count > 0)
                options = providers.Select(provider => new Option(provider.MethodName + "(" + provider.ParamTypes + ")", provider.MethodProviderId.ToString())).ToList();
            else
                options.Add(new Option("No Data found", "0"));
            // TotalRecords counts the options returned, so the placeholder counts as one.
            return new SelectResponse<List<Option>>() { Result = options, TotalRecords = options.Count };
        }

        [SelectMethod(ApiName = "get method providers autocomplete by requesttypeid", AppName = "platform", Description = "to get method providers by requesttypeid", UniqueName = "ellano_platform_dataapis_getmethodprovidersautocompletebyrequesttypeid", MethodName = "methodproviderautocompletebyrequesttype", ModuleName = "dataapis", PackageName = "ellano", ParamName1 = "requesttypeid", ParamName2 = "systemname", ParamName3 = "term", ParamName4 = "authtoken")]
        public SelectResponse<List<Option>> MethodProviderAutoCompleteByRequestType(SelectRequest srequest, int requesttypeid, string systemname, string term, string authtoken)
        {
            // Adds the request type condition first and then delegates, so the term, system name
            // and request type filters all apply together.
            Exp exp = srequest.Filter();
            exp &= Exp.Eq(MethodProvider.Property.RequestTypeId.ToString(), requesttypeid);
            srequest.Filter(exp);
            return MethodProviderAutoComplete(srequest, systemname, term, authtoken);
        }

        [SelectMethod(ApiName = "Get Managers", PackageName = "ellano", AppName = "platform", ModuleName = "dataapis", MethodName = "getmanagers", Description = "To get all managers using systemname", UniqueName = "ellano_platform_dataapis_getmanagers")]
        public SelectResponse<List<string>> GetManagers(SelectRequest request)
        {
            List<string> systemnames = new List<string>();
            // Reads the distinct SystemName values straight from the
            // ellanodatasources_methodproviders table, not through the entity lists used
            // elsewhere.
            Select select = new Select("ellanodatasources_methodproviders").Columns("SystemName").Distinct();
            DataTable dataTable = GetDataTable(request, select);

            string systemname = "";
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // A database null converts to an empty string, so it appears in the list as "".
                systemname = dataTable.Rows[i]["SystemName"].ToString();

                systemnames.Add(systemname);

            }
            SelectResponse<List<string>> response = new SelectResponse<List<string>>();

            response.Result = systemnames;
            return response;
        }

        [SelectMethod(ApiName = "Get Managers AutoComplete", AppName = "platform", Description = "To Get managers", UniqueName = "ellano_platform_dataapis_getmanagerautocomplete", MethodName = "managerautocomplete", ModuleName = "dataapis", PackageName = "ellano", ParamName1 = "term", ParamName2 = "authtoken")]
        public SelectResponse<List<Option>> ManagerAutoComplete(SelectRequest srequest, string term, string authtoken)
        {
            Exp exp = srequest.Filter();
            if (!String.IsNullOrEmpty(term) && term != "undefined")
            {
                // Matches the term against SystemName. An empty or "undefined" term leaves the
                // caller's filter unchanged.
                exp &= Exp.Like(MethodProvider.Property.SystemName.ToString(), term);
            }
            srequest.Filter(exp);
            srequest.SetPaging(0, 10);
            // Paging applies to provider rows before Distinct, so fewer than ten names come back
            // when several rows share a system name.
            SelectResponse<List<MethodProvider>> response = GetList<MethodProvider>(srequest);
            var managerNames = response.Result.Select(provider => provider.SystemName).Distinct();

            List<Option> options = new List<Option>();
            // The full system name becomes both the display text and the value of each option.
            if (response.Result.Count > 0) options = managerNames.Select(name => new Option(name, name)).ToList();
            else options.Add(new Option("No Data found", "0"));

            // Only the display text is shortened, to the last dot-separated part before the first
            // comma. For example, "A.B.IFormManager, A.B" displays as "IFormManager" but keeps the
            // full value. The placeholder text stays unchanged.
            foreach (var option in options)
            {
                string[] nameParts = option.SelectText.Split(',');
                string[] typeNameParts = nameParts[0].Split('.');
                option.SelectText = typeNameParts[typeNameParts.Length - 1];
            }
            return new SelectResponse<List<Option>>() { Result = options, TotalRecords = options.Count };
        }

        [SelectMethod(ApiName = "Get IManager AutoComplete", AppName = "platform", Description = "To IManager AutoComplete", UniqueName = "ellano_platform_dataapis_getimanagerautocomplete", MethodName = "imanagerautocomplete", ModuleName = "dataapis", PackageName = "ellano", ParamName1 = "term", ParamName2 = "authtoken")]
        public SelectResponse<List<Option>> IManagerAutoComplete(SelectRequest srequest, string term, string authtoken)
        {
            // Manager types are found by reflection at call time, not read from the stored
            // providers.
            var managerTypes = _reflectionHelper.FindClassesOfType<IManager>(true);

            if (!String.IsNullOrEmpty(term) && term != "undefined")
            {
                // Keeps the types whose full name contains the term, ignoring case.
                managerTypes = managerTypes.Where(type => type.FullName.Contains(term, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            List<Option> options = new List<Option>();
            // Options show the full type name and also carry the assembly-qualified name, which
            // the string-based refresh overload takes.
            if (managerTypes.ToList().Count > 0) options = managerTypes.Select(type => new Option(type.FullName, type.FullName, type.AssemblyQualifiedName)).ToList();
            else options.Add(new Option("No Data found", "0"));
            return new SelectResponse<List<Option>>() { Result = options, TotalRecords = options.Count };
        }

        public ActionResponse RefreshDataApis(ActionRequest request)
        {
            // Gathers every IManager type so each one's data APIs can be refreshed in turn.
            IEnumerable<Type> managers = _reflectionHelper.FindClassesOfType<IManager>(true);
            IEnumerable<string> errors = new List<string>();
            foreach (Type managerType in managers)
            {
                // Each type is refreshed through the string overload by its assembly-qualified
                // name. A failure only adds its errors to the list, and the loop moves on to the
                // next type.
                ActionResponse response = RefreshDataApis(request, managerType.AssemblyQualifiedName);
                if (response.Status == ResponseStatus.Error) errors = errors.Concat(response.Errors);
            }
                // DataApiList is replaced with an empty list once all types have been processed,
                // whether or not any of them failed.
                DataApiList = new List<DataApiOptions>();
            // Success is returned only when no type reported an error. Otherwise every collected
            // error goes back in one error response.
            if (errors.ToList().Count == 0) return ActionResponse.CreateSuccessResponse("Refreshed");
            else return ActionResponse.CreateErrorResponse("Refreshed", errors);
        }

    }



}
