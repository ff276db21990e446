using System.Collections.Generic;
using Ellano.Platform.Common.Infos;
using Ellano.Platform.Data;

namespace Ellano.Platform.Common.Managers
{
    /// <summary>
    /// The common store: tenants and their connections.
    /// </summary>
    public interface ICommonManager
    {
        SelectResponse<List<ConnectedTenant>> GetConnectedTenants(SelectRequest request, int connectionTypeId);
    }
}
