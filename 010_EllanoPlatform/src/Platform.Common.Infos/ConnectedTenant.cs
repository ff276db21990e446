using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.Common.Infos
{
    /// <summary>
    /// A tenant connected to the common store; NsdbConstr names its database.
    /// </summary>
    public class ConnectedTenant : ICommonBaseInfo
    {
        public long ConnectedTenantId { get; set; }
        public int ConnectionTypeId { get; set; }
        public string NsdbConstr { get; set; }

        [TableName]
        public string __TableName { get { return "ellanocommon_connectedtenants"; } }

        public enum Property
        {
            ConnectedTenantId,
            ConnectionTypeId
        }
    }
}
