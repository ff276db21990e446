using System.Collections.Generic;
using Ellano.Data.Expressions;
using Ellano.Platform.Common.Infos;
using Ellano.Platform.Data;
using Ellano.Platform.Managers;

namespace Ellano.Platform.Common.Managers
{
    /// <summary>
    /// The common store's tenants (table ellanocommon_connectedtenants of database "0").
    /// </summary>
    internal class CommonManager : BaseManager, ICommonManager
    {
        /// <summary>
        /// The connected tenants of a connection type that the request's filter matches.
        /// </summary>
        public SelectResponse<List<ConnectedTenant>> GetConnectedTenants(SelectRequest request, int connectionTypeId)
        {
            var common = new SelectRequest(request.Transaction) { Identity = request.Identity, IsCommonRequest = true };
            common.Filter(request.Filter() & Exp.Eq(ConnectedTenant.Property.ConnectionTypeId.ToString(), connectionTypeId));
            common.SortBy(request.Sort);
            common.SetPaging(request.PageIndex, request.PageSize);
            return GetList<ConnectedTenant>(common);
        }
    }
}
