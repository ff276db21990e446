/*
 * Carries one data API between export and import as a bag of settable properties with no logic, so
 * each value is whatever the serializer or caller set and may be null. Linked items appear two
 * ways: by UniqueKey (the API itself, its method provider, its form) and as embedded Report and
 * Form objects. The APIEnums alias keeps the DataSources enums ExecutionType and ApiType apart
 * from RequestType, which comes from Ellano.Platform.Enums.
 */
using Ellano.Platform.Enums;
using Ellano.Platform.Keys;
using APIEnums = Ellano.Platform.DataSources.Enums;

namespace Ellano.Platform.DataSources.Providers
{
    /// <summary>
    /// A data API as it is exported and imported (XML): its route, its method provider, report or
    /// form by unique key, and the app it belongs to.
    /// </summary>
    public class DataApi
    {
        public UniqueKey DataApiUniqueId { get; set; }
        public string ApiName { get; set; }
        public string PackageName { get; set; }
        public string AppName { get; set; }
        public string ModuleName { get; set; }
        public string MethodName { get; set; }
        public string SystemName { get; set; }
        public string Description { get; set; }
        public string MappingJson { get; set; }
        public string StaticFilter { get; set; }
        /// <summary>
        /// ParamName1 to ParamName8 are fixed slots rather than a list, so this shape holds at most
        /// eight parameter names.
        /// </summary>
        public string ParamName1 { get; set; }
        public string ParamName2 { get; set; }
        public string ParamName3 { get; set; }
        public string ParamName4 { get; set; }
        public string ParamName5 { get; set; }
        public string ParamName6 { get; set; }
        public string ParamName7 { get; set; }
        public string ParamName8 { get; set; }
        public string InstalledAppUniqueId { get; set; }
        public APIEnums.ExecutionType ExecutionType { get; set; }
        public RequestType RequestType { get; set; }
        public UniqueKey MethodProviderUniqueId { get; set; }
        public APIEnums.ApiType ApiType { get; set; }
        public bool HasIdValue { get; set; }
        public Ellano.Platform.Analytics.Providers.Report Report { get; set; }
        public UniqueKey FormUniqueId { get; set; }
        public Ellano.Platform.Forms.Providers.FormExport Form { get; set; }
    }
}
