/*
 * Maps one method provider: its unique id, method and system names, an int request type, its
 * parameter types, and a request JSON template string.
 */
using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_methodproviders.
    /// </summary>
    public class MethodProviderEntity : BaseEntity
    {
        public string UniqueId { get; set; }
        public string MethodName { get; set; }
        public int RequestTypeId { get; set; }
        /// <summary>
        /// ParamTypes is stored as a single string. IDataApiManager.GetProperties takes a single
        /// paramType string.
        /// </summary>
        public string ParamTypes { get; set; }
        public string SystemName { get; set; }
        public string RequestJson { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_methodproviders";
            }
        }
    }
}
