using System;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.DataSources.Entities
{
    /// <summary>
    /// A row of ellanodatasources_apilogitems (one call of a logged data API).
    /// </summary>
    public class ApiLogItemEntity : ApiLogBaseEntity
    {
        public long UniqueId { get; set; }
        public long DataApiLogUniqueId { get; set; }
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_apilogitems";
            }
        }
    }
}
