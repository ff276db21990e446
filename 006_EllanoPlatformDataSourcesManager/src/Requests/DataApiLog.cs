/*
 * Holds one data API log entry as settable properties. The table name comes from the get-only
 * __TableName marked with [TableName], and the nested Property enum lists DataApiLogId. An entry
 * holds the call in RequestUrl, RequestObject, Parameters and IdValue, and the reply in StatusCode
 * and ResponseObject. A failure is split into ExceptionMessage, StackTrace, InnerException and
 * ErrorCode, all plain strings.
 */
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// The log of a data API call: what was asked, what came back, and the error if any. It is
    /// written and read back as it is, from ellanodatasources_dataapilogs.
    /// </summary>
    public class DataApiLog
    {
        /// <summary>
        /// There are two identifiers: DataApiLogId is a string and DataApiLogUniqueId is a long.
        /// DataApiId is the API that was called.
        /// </summary>
        public string DataApiLogId { get; set; }
        public long DataApiLogUniqueId { get; set; }
        public string ApiLogItemId { get; set; }
        public bool IsNew { get; set; }
        public long DataApiId { get; set; }
        public string ApiName { get; set; }
        public int ApiTypeId { get; set; }
        public int RequestTypeId { get; set; }
        public int StatusCode { get; set; }
        public string RequestUrl { get; set; }
        public string TenantName { get; set; }
        public string RequestObject { get; set; }
        public string ResponseObject { get; set; }
        public string IdValue { get; set; }
        public string Parameters { get; set; }
        public long RefId { get; set; }
        public string RemotePkId { get; set; }
        public long PkId { get; set; }
        public string ExceptionMessage { get; set; }
        public string StackTrace { get; set; }
        public string InnerException { get; set; }
        public string ErrorCode { get; set; }
        public string Identity { get; set; }
        public string RefGuid { get; set; }
        /// <summary>
        /// These four name/value pairs match ApiQueue's field for field.
        /// </summary>
        public string RefColumnName1 { get; set; }
        public string RefColumnName2 { get; set; }
        public string RefColumnName3 { get; set; }
        public string RefColumnName4 { get; set; }
        public string RefColumnValue1 { get; set; }
        public string RefColumnValue2 { get; set; }
        public string RefColumnValue3 { get; set; }
        public string RefColumnValue4 { get; set; }
        /// <summary>
        /// With no setter, this cannot be assigned when rows are read back, and it always returns
        /// the same name.
        /// </summary>
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_dataapilogs";
            }
        }
        public enum Property
        {
            DataApiLogId
        }
    }
}
