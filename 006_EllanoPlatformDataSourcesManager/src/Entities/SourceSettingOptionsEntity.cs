/*
 * Maps one option value of a provider setting, identified by SettingName and DataSourceProviderId,
 * with a unique id of its own.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_sourcesettingoptions.
    /// </summary>
    public class SourceSettingOptionsEntity : BaseEntity
    {
        public string UniqueId { get; set; }
        public string SettingName { get; set; }
        public string Value { get; set; }
        public long DataSourceProviderId { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_sourcesettingoptions";
            }
        }
    }
}
