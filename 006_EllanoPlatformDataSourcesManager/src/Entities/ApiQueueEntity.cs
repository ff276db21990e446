/*
 * Maps one queued API call: its request object, headers, method and URL, its status, and the
 * reference it concerns. The [TableName] property is get-only and returns a fixed name, so no
 * caller can change the table.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_apiqueues (a queued API call).
    /// </summary>
    public class ApiQueueEntity : NsBaseEntity
    {
        public string ApiQueueId { get; set; }
        public string TenantName { get; set; }
        public string RequestObject { get; set; }
        public string Identity { get; set; }
        /// <summary>
        /// ApiStatus (text) and ApiStatusId (int) describe the same status. The ApiQueue info reads
        /// only ApiStatusId, and GetApiQueueCountByStatus counts by it.
        /// </summary>
        public string ApiStatus { get; set; }
        public int ApiStatusId { get; set; }
        public string Headers { get; set; }
        public string ResponseStatus { get; set; }
        public string MethodName { get; set; }
        public string RequestUrl { get; set; }
        public string RemotePkId { get; set; }
        public long RefId { get; set; }
        /// <summary>
        /// These are the same four RefColumnName and RefColumnValue slots as in the log entity,
        /// next to RefId and RemotePkId.
        /// </summary>
        public string RefColumnName1 { get; set; }
        public string RefColumnName2 { get; set; }
        public string RefColumnName3 { get; set; }
        public string RefColumnName4 { get; set; }
        public string RefColumnValue1 { get; set; }
        public string RefColumnValue2 { get; set; }
        public string RefColumnValue3 { get; set; }
        public string RefColumnValue4 { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_apiqueues";
            }
        }
    }
}
