using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_dataapilogs (the log of a data API call).
    /// </summary>
    public class DataApiLogEntity : ApiLogBaseEntity
    {
        public long UniqueId { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_dataapilogs";
            }
        }
    }
}
