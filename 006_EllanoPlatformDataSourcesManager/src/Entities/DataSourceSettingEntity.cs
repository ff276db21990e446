/*
 * Maps one named setting and its value. The setting is tied to a provider through
 * DataSourceProviderId, not to a single data source. The table name is fixed by the get-only
 * [TableName] property.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datasourcesettings.
    /// </summary>
    public class DataSourceSettingEntity : BaseEntity
    {
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
        public long DataSourceProviderId { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datasourcesettings";
            }
        }
    }
}
