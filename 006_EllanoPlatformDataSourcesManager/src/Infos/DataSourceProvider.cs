/*
 * Read model for one data source provider: its id, unique id, provider class, provider type and
 * name. GetDataSourceProvider reads it either by UniqueId or by long id.
 */
using System;
using System.Collections.Generic;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A data source provider found in code (IDataSourceProvider), read from ellanodatasources_datasourceproviders.
    /// </summary>
    public class DataSourceProvider : BaseInfo, IInfo
    {
        #region Properties
        public long DataSourceProviderId { get; set; }
        public string UniqueId { get; set; }
        public string ProviderClass { get; set; }
        public string ProviderType { get; set; }
        public string DataSourceProviderName { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datasourceproviders";
            }
        }
        /// <summary>
        /// It names UniqueId and __Id, the two keys the GetDataSourceProvider overloads take.
        /// </summary>
        public enum Property
        {
            UniqueId,
            __Id
        }
    }
}
