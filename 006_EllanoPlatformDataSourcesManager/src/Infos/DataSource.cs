/*
 * Read model for a data source: its unique id, name, provider id, user id and device id, read from
 * the same table as DataSourceEntity.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A data source (a provider with its credentials), read from ellanodatasources_datasources.
    /// </summary>
    public class DataSource : BaseInfo, IInfo
    {
        #region Properties
        public long DataSourceId { get; set; }
        public string UniqueId { get; set; }
        public string DataSourceName { get; set; }
        public long DataSourceProviderId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// There is no Password property here, although DataSourceEntity has one.
        /// </summary>
        public string UserDeviceId { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datasources";
            }
        }
        /// <summary>
        /// It names UniqueId, __Id and DataSourceProviderId, matching the GetDataSource overloads
        /// and GetDataSourcesByProviderId.
        /// </summary>
        public enum Property
        {
            UniqueId,
            __Id,
            DataSourceProviderId
        }
    }
}
