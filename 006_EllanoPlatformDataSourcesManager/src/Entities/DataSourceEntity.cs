/*
 * Maps one configured data source: its unique id and name, the provider it uses (by
 * DataSourceProviderId), and its user id, password and device id.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datasources.
    /// </summary>
    public class DataSourceEntity : BaseEntity
    {
        public string UniqueId { get; set; }
        public string DataSourceName { get; set; }
        public long DataSourceProviderId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// The DataSource info, which is read from the same table, has no Password property.
        /// </summary>
        public string Password { get; set; }
        public string UserDeviceId { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datasources";
            }
        }
    }
}
