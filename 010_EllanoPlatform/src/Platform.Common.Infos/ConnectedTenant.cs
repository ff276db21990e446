namespace Ellano.Platform.Common.Infos
{
    /// <summary>
    /// A tenant connected to the common store; NsdbConstr names its database.
    /// </summary>
    public class ConnectedTenant
    {
        public long ConnectedTenantId { get; set; }
        public string NsdbConstr { get; set; }

        public enum Property
        {
            ConnectedTenantId
        }
    }
}
