using System;
using Ellano.Security.Principal;

namespace Ellano.Platform.Membership
{
    /// <summary>
    /// Finds identities: by a session stored in the platform's tables, or from an auth token.
    /// </summary>
    public static class IdentityRegistry
    {
        public static AppIdentity GetIdentityByStaticSessionandTenantid(string sessionId, int tenantId)
        {
            throw new NotImplementedException();
        }

        public static AppIdentity GetIdentityByAuthToken(string authToken)
        {
            throw new NotImplementedException();
        }
    }
}
