using System.Collections.Generic;
using System.Dynamic;
using Ellano.Platform.Data;

namespace Ellano.Platform.Replication.Managers
{
    /// <summary>
    /// Maps incoming data onto a form's fields.
    /// </summary>
    public interface IProviderManager
    {
        /// <summary>
        /// Result: the mapped values as JSON.
        /// </summary>
        ActionResponse CompareJson(ExpandoObject data, Dictionary<string, object> aliasNames, Dictionary<string, object> aliasData);
    }
}
