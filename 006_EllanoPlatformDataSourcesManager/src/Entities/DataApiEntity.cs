/*
 * Maps one data API definition. It records where the call lives (package, app, module, method),
 * its source URL, up to eight parameter names, its mapping JSON and static filter, and flags for
 * id use and logging. Its table name is fixed by the get-only [TableName] property.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_dataapis.
    /// </summary>
    public class DataApiEntity : BaseEntity
    {
        public string UniqueId { get; set; }
        public string IdValue { get; set; }
        /// <summary>
        /// PackageName, AppName, ModuleName and MethodName, together with RequestTypeId and
        /// HasIdValue, are the same values that IDataApiManager.GetDataApi takes to find a data
        /// API.
        /// </summary>
        public string PackageName { get; set; }
        public string ApiName { get; set; }
        public string AppName { get; set; }
        public string ModuleName { get; set; }
        public string MethodName { get; set; }
        public string Description { get; set; }
        public string FromUrl { get; set; }
        /// <summary>
        /// There are eight fixed parameter-name slots, so one row holds at most eight parameter
        /// names.
        /// </summary>
        public string ParamName1 { get; set; }
        public string ParamName2 { get; set; }
        public string ParamName3 { get; set; }
        public string ParamName4 { get; set; }
        public string ParamName5 { get; set; }
        public string ParamName6 { get; set; }
        public string ParamName7 { get; set; }
        public string ParamName8 { get; set; }
        public string MappingJson { get; set; }
        public string StaticFilter { get; set; }
        public int RequestTypeId { get; set; }
        public int ExecutionTypeId { get; set; }
        public int ApiTypeId { get; set; }
        /// <summary>
        /// MethodProviderId and InstalledAppId are long ids. GetDataApis has an overload that takes
        /// an InstalledAppId.
        /// </summary>
        public long MethodProviderId { get; set; }
        public long InstalledAppId { get; set; }
        public bool IsDefault { get; set; }
        public bool HasIdValue { get; set; }
        public bool EnableLog { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_dataapis";
            }
        }
    }
}
