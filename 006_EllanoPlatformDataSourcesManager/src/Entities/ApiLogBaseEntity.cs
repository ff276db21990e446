/*
 * Holds the shared fields of data-API log rows: which API was called, by whom, with what request
 * and URL, what came back, and the error details of a failed call. The class is abstract, so it
 * can only be used through a subclass. Unlike the other entities here, it has no [TableName]
 * property of its own.
 */
namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// What a data-API log and its items hold: the call, its response and its error.
    /// </summary>
    public abstract class ApiLogBaseEntity : NsBaseEntity
    {
        /// <summary>
        /// DataApiLogId is a string key, while DataApiId, RefId and PkId below are longs.
        /// </summary>
        public string DataApiLogId { get; set; }
        public string TenantName { get; set; }
        public string RequestObject { get; set; }
        public string RequestUrl { get; set; }
        public string Identity { get; set; }
        public string ApiName { get; set; }
        public string RefGuid { get; set; }
        /// <summary>
        /// There are four RefColumnName slots, followed by four RefColumnValue slots, all plain
        /// strings. ApiQueueEntity carries the same eight slots.
        /// </summary>
        public string RefColumnName1 { get; set; }
        public string RefColumnName2 { get; set; }
        public string RefColumnName3 { get; set; }
        public string RefColumnName4 { get; set; }
        public string RefColumnValue1 { get; set; }
        public string RefColumnValue2 { get; set; }
        public string RefColumnValue3 { get; set; }
        public string RefColumnValue4 { get; set; }
        public string IdValue { get; set; }
        public string Parameters { get; set; }
        public string RemotePkId { get; set; }
        /// <summary>
        /// Type, request type and status are each kept twice: as text (ApiType, RequestType,
        /// Status) and as ints (ApiTypeId, RequestTypeId, StatusCode). Nothing in this class keeps
        /// each pair in step.
        /// </summary>
        public string ApiType { get; set; }
        public string RequestType { get; set; }
        public string Status { get; set; }
        public string ExceptionMessage { get; set; }
        public string ErrorCode { get; set; }
        public string InnerException { get; set; }
        public string ResponseObject { get; set; }
        public string StackTrace { get; set; }
        public int ApiTypeId { get; set; }
        public int RequestTypeId { get; set; }
        public int StatusCode { get; set; }
        public long RefId { get; set; }
        public long DataApiId { get; set; }
        public long PkId { get; set; }
    }
}
