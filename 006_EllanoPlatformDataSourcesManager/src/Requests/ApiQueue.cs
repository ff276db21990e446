/*
 * Holds one queued API call as settable properties: the target in MethodName and RequestUrl, the
 * payload in RequestObject with its Headers, and the state as an int ApiStatusId plus a
 * ResponseStatus string.
 */
namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// An API call to queue: the method, the request as JSON and what it refers to.
    /// </summary>
    public class ApiQueue
    {
        public string ApiQueueId { get; set; }
        public string RequestObject { get; set; }
        public int ApiStatusId { get; set; }
        public string Headers { get; set; }
        public string ResponseStatus { get; set; }
        public string MethodName { get; set; }
        public string RequestUrl { get; set; }
        public string RemotePkId { get; set; }
        public long RefId { get; set; }
        /// <summary>
        /// The four reference name/value pairs match by number, so RefColumnName1 goes with
        /// RefColumnValue1; DataApiLog has the same eight fields.
        /// </summary>
        public string RefColumnName1 { get; set; }
        public string RefColumnName2 { get; set; }
        public string RefColumnName3 { get; set; }
        public string RefColumnName4 { get; set; }
        public string RefColumnValue1 { get; set; }
        public string RefColumnValue2 { get; set; }
        public string RefColumnValue3 { get; set; }
        public string RefColumnValue4 { get; set; }
    }
}
