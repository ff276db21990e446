/*
 * Maps one data source provider: its unique id, its provider class and type as strings, and its
 * name. The table name is fixed by the get-only [TableName] property.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_datasourceproviders.
    /// </summary>
    public class DataSourceProviderEntity : BaseEntity
    {
        public string UniqueId { get; set; }
        /// <summary>
        /// ProviderClass is plain text. DataListEntity carries a ProviderClass string of its own.
        /// </summary>
        public string ProviderClass { get; set; }
        public string ProviderType { get; set; }
        public string DataSourceProviderName { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_datasourceproviders";
            }
        }
    }
}
