/*
 * Read model for one logged call of a data API: its item id, the RefId it belongs to, the remote
 * key, and the status text.
 */
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// One call of a logged data API, read from ellanodatasources_apilogitems.
    /// </summary>
    public class ApiLogItem : BaseInfo, IInfo
    {
        #region Properties
        public string ApiLogItemId { get; set; }
        public long RefId { get; set; }
        public string RemotePkId { get; set; }
        public string Status { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_apilogitems";
            }
        }
        /// <summary>
        /// Its members repeat two property names of this class, RefId and ApiLogItemId. These are
        /// the keys that GetApiLogItems and GetApiLogItem take.
        /// </summary>
        public enum Property
        {
            RefId,
            ApiLogItemId
        }
    }
}
