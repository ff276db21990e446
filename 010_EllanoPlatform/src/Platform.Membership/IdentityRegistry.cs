using System;
using System.Collections.Generic;
using System.Data;
using Ellano.Data;
using Ellano.Dependency;
using Ellano.Platform.Data.Enums;
using Ellano.Security.Principal;

namespace Ellano.Platform.Membership
{
    /// <summary>
    /// Finds identities in the platform's tables of the common store (ellano_sessions,
    /// ellano_identities, ellano_tenants), or reads them back from an auth token.
    /// </summary>
    public static class IdentityRegistry
    {
        private const string CommonDatabase = "0";

        /// <summary>
        /// The identity of a static session of the tenant; null when there is none.
        /// </summary>
        public static AppIdentity GetIdentityByStaticSessionandTenantid(string sessionId, int tenantId)
        {
            var rows = DependencyConfig.Resolve<IDbContext>().GetDataTable(new ConnectionInfo { DatabaseId = CommonDatabase },
                "select i.userid, i.username, s.tenantid from ellano_sessions s"
                + " join ellano_identities i on i.userid = s.userid join ellano_tenants t on t.tenantid = s.tenantid"
                + " where s.sessionid = @p0 and s.tenantid = @p1 and s.isstatic",
                new List<Parameter> { new Parameter("p0", sessionId), new Parameter("p1", (long)tenantId) });
            if (rows.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = rows.Rows[0];
            return new AppIdentity((string)row["username"], Convert.ToInt32(row["tenantid"]))
            {
                UserId = Convert.ToInt64(row["userid"])
            };
        }

        /// <summary>
        /// The identity an auth token (AppIdentity.Encrypt()) holds; null for an empty token.
        /// </summary>
        public static AppIdentity GetIdentityByAuthToken(string authToken)
        {
            return string.IsNullOrEmpty(authToken) ? null : AppIdentity.Decrypt(authToken);
        }

        /// <summary>
        /// The permission level of a user; None when the user is unknown.
        /// </summary>
        public static PermissionLevel GetPermissionLevel(long userId)
        {
            var level = DependencyConfig.Resolve<IDbContext>().ExecuteScalar(new ConnectionInfo { DatabaseId = CommonDatabase },
                "select permissionlevel from ellano_identities where userid = @p0", new List<Parameter> { new Parameter("p0", userId) });
            return level == null ? PermissionLevel.None : (PermissionLevel)Convert.ToInt32(level);
        }
    }
}
