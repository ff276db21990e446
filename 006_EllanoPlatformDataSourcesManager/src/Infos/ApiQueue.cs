/*
 * Read model for a queued call, carrying only its id, method name, status id, identity and request
 * object, which are far fewer fields than ApiQueueEntity holds.
 */
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A queued API call as it is read from ellanodatasources_apiqueues.
    /// </summary>
    public class ApiQueue : BaseInfo, IInfo
    {
        #region Properties
        public string ApiQueueId { get; set; }
        public string MethodName { get; set; }
        public int ApiStatusId { get; set; }
        public string Identity { get; set; }
        public string RequestObject { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_apiqueues";
            }
        }
        /// <summary>
        /// ApiStatusId is its only member. It matches the status id that GetApiQueueCountByStatus
        /// takes.
        /// </summary>
        public enum Property
        {
            ApiStatusId
        }
    }
}
