using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A manager method that data APIs call: the type (SystemName), the C# method name, its
    /// parameter types and request shape, read from ellanodatasources_methodproviders.
    /// </summary>
    public class MethodProvider : BaseInfo, IInfo
    {
        #region Properties
        public long MethodProviderId { get; set; }
        public string UniqueId { get; set; }
        public string MethodName { get; set; }
        public int RequestTypeId { get; set; }
        public string ParamTypes { get; set; }
        public string SystemName { get; set; }
        public string RequestJson { get; set; }
        #endregion
        [TableName]
        public string __TableName
        {
            get
            {
                return "ellanodatasources_methodproviders";
            }
        }
        public enum Property
        {
            MethodProviderId,
            UniqueId,
            MethodName,
            RequestTypeId,
            SystemName
        }
    }
}
