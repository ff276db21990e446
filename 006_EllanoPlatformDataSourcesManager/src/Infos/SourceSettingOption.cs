/*
 * Read model for one option value of a provider setting: its id, unique id, setting name, value
 * and provider id, read from the same table as SourceSettingOptionsEntity.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// One value of a setting option of a data source provider, read from ellanodatasources_sourcesettingoptions.
    /// </summary>
    public class SourceSettingOption : BaseInfo, IInfo
    {
        #region Properties
        public long SourceSettingOptionId { get; set; }
        public string UniqueId { get; set; }
        public string SettingName { get; set; }
        public string Value { get; set; }
        public long DataSourceProviderId { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_sourcesettingoptions";
            }
        }
        /// <summary>
        /// It names UniqueId, DataSourceProviderId and Value. GetSourceSettingOptions takes the
        /// first two.
        /// </summary>
        public enum Property
        {
            UniqueId,
            DataSourceProviderId,
            Value
        }
    }
}
