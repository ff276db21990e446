using System.Collections.Generic;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Enums;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// A data API to save: its route (package, app, module, method name and parameter names), what
    /// it executes (a method provider, a report or a form) and how it is called.
    /// </summary>
    public class DataApi
    {
        public long DataApiId { get; set; }
        public long MethodProviderId { get; set; }
        public string UniqueId { get; set; }
        public int RequestTypeId { get; set; }
        public string PackageName { get; set; }
        public string ApiName { get; set; }
        public string AppName { get; set; }
        public string Description { get; set; }
        public string ModuleName { get; set; }
        public string MethodName { get; set; }
        public string ParamName1 { get; set; }
        public string ParamName2 { get; set; }
        public string ParamName3 { get; set; }
        public string ParamName4 { get; set; }
        public string ParamName5 { get; set; }
        public string ParamName6 { get; set; }
        public string ParamName7 { get; set; }
        public string ParamName8 { get; set; }
        public int ExecutionTypeId { get; set; }
        public bool IsDefault { get; set; }
        public bool HasIdValue { get; set; }
        public string MappingJson { get; set; }
        public int ApiTypeId { get; set; }
        public bool EnableLog { get; set; }
        public string IdValue { get; set; }
        public long InstalledAppId { get; set; }
        public string StaticFilter { get; set; }
        public string FromUrl { get; set; }

        /// <summary>
        /// A data API needs its unique id, its package, module and method names and a request type; a method API
        /// (execution type 1) needs its method provider. The result is Failure with the missing
        /// fields named in the message, or Success.
        /// </summary>
        public ActionResponse Validate(ActionRequest request)
        {
            List<string> errors = new List<string>();
            if (string.IsNullOrEmpty(UniqueId)) errors.Add("UniqueId is required");
            if (string.IsNullOrEmpty(PackageName)) errors.Add("PackageName is required");
            if (string.IsNullOrEmpty(ModuleName)) errors.Add("ModuleName is required");
            if (string.IsNullOrEmpty(MethodName)) errors.Add("MethodName is required");
            if (RequestTypeId == 0) errors.Add("RequestTypeId is required");
            if (ExecutionTypeId == (int)ExecutionType.Method && MethodProviderId == 0) errors.Add("MethodProviderId is required");
            if (errors.Count > 0)
            {
                return new ActionResponse { Code = "1", Message = string.Join(", ", errors), Errors = errors, Status = ResponseStatus.Failure };
            }
            return ActionResponse.CreateSuccessResponse("Valid");
        }
    }
}
