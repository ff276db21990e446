/*
 * Read model for one provider setting: its id, name and value, and the provider it belongs to
 * through DataSourceProviderId.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A setting of a data source provider, read from ellanodatasources_datasourcesettings.
    /// </summary>
    public class DataSourceSetting : BaseInfo, IInfo
    {
        #region Properties
        public long SettingId { get; set; }
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
        public long DataSourceProviderId { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datasourcesettings";
            }
        }
        /// <summary>
        /// This enum is empty and names no property.
        /// </summary>
        public enum Property
        {
        }
    }
}
