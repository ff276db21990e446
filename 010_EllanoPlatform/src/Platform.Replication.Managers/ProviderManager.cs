using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.Json;
using Ellano.Platform.Data;
using Ellano.Platform.Managers;

namespace Ellano.Platform.Replication.Managers
{
    /// <summary>
    /// Maps incoming data onto a form's fields by a data API's alias mapping (field name → the
    /// name the data comes under, as a data API's MappingJson holds it).
    /// </summary>
    internal class ProviderManager : BaseManager, IProviderManager
    {
        /// <summary>
        /// Each value of data goes under the field whose alias is its name, or under its own name
        /// when no field has that alias. Result: the mapped values as JSON.
        /// </summary>
        public ActionResponse CompareJson(ExpandoObject data, Dictionary<string, object> aliasNames, Dictionary<string, object> aliasData)
        {
            var mapped = new Dictionary<string, object>();
            foreach (var value in (IDictionary<string, object>)data)
            {
                var field = aliasNames == null ? null : aliasNames.FirstOrDefault(a => a.Value != null && a.Value.ToString() == value.Key).Key;
                mapped[field ?? value.Key] = value.Value;
            }
            return ActionResponse.CreateSuccessResponse("", JsonSerializer.Serialize(mapped));
        }
    }
}
