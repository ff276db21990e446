using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A data API of the catalogue as it is read: the data-API row joined with its method provider
    /// (SystemName, ParamTypes, MethodFullName = the provider's C# method name,
    /// MethodProviderUniqueId), read from ellanodatasources_dataapis_view.
    /// </summary>
    public class DataApi : BaseInfo, IInfo
    {
        #region Properties
        public long DataApiId { get; set; }
        public string UniqueId { get; set; }
        public string PackageName { get; set; }
        public string AppName { get; set; }
        public string ModuleName { get; set; }
        /// <summary>
        /// The route name, e.g. "get".
        /// </summary>
        public string MethodName { get; set; }
        public string ApiName { get; set; }
        public string Description { get; set; }
        public int RequestTypeId { get; set; }
        public int ExecutionTypeId { get; set; }
        public int ApiTypeId { get; set; }
        /// <summary>
        /// A form id (execution type 3) or a report id (execution type 2).
        /// </summary>
        public string IdValue { get; set; }
        public bool IsDefault { get; set; }
        public bool HasIdValue { get; set; }
        public bool EnableLog { get; set; }
        public long MethodProviderId { get; set; }
        public long InstalledAppId { get; set; }
        public string MappingJson { get; set; }
        public string StaticFilter { get; set; }
        public string FromUrl { get; set; }
        public string ParamName1 { get; set; }
        public string ParamName2 { get; set; }
        public string ParamName3 { get; set; }
        public string ParamName4 { get; set; }
        public string ParamName5 { get; set; }
        public string ParamName6 { get; set; }
        public string ParamName7 { get; set; }
        public string ParamName8 { get; set; }
        /// <summary>
        /// Assembly-qualified name of the manager type (from the method provider).
        /// </summary>
        public string SystemName { get; set; }
        /// <summary>
        /// JSON object: parameter name to "type full name,assembly" (from the method provider).
        /// </summary>
        public string ParamTypes { get; set; }
        /// <summary>
        /// The C# method name to invoke (the method provider's MethodName).
        /// </summary>
        public string MethodFullName { get; set; }
        public string MethodProviderUniqueId { get; set; }
        public string FormName { get; set; }
        public string FormUniqueId { get; set; }
        public string ReportName { get; set; }
        public string ReportUniqueId { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_dataapis_view";
            }
        }
        public enum Property
        {
            DataApiId,
            UniqueId,
            PackageName,
            AppName,
            ModuleName,
            MethodName,
            RequestTypeId,
            HasIdValue,
            InstalledAppId
        }
    }
}
