using System;
using System.Text;
using Newtonsoft.Json;

namespace Ellano.Security.Principal
{
    /// <summary>
    /// Who makes a request: the user and the tenant whose database the request reaches.
    /// </summary>
    public class AppIdentity
    {
        public AppIdentity()
        {
        }

        public AppIdentity(string name, int tenantId)
        {
            Name = name;
            TenantId = tenantId;
        }

        public string Name { get; set; }
        public int TenantId { get; set; }
        public long UserId { get; set; }
        public long SourceId { get; set; }

        /// <summary>
        /// The identity as a token (a reversible encoding, not a secret);
        /// IdentityRegistry.GetIdentityByAuthToken reads it back.
        /// </summary>
        public string Encrypt()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this)));
        }

        public static AppIdentity Decrypt(string token)
        {
            return JsonConvert.DeserializeObject<AppIdentity>(Encoding.UTF8.GetString(Convert.FromBase64String(token)));
        }
    }
}
