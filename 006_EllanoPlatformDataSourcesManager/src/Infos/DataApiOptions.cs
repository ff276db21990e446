using System;
using System.Collections.Generic;
using Ellano.Platform.DataSources.Requests;

namespace Ellano.Platform.DataSources.Infos
{
    /// <summary>
    /// A data API ready to invoke, kept in DataApiList: the manager instance, the method, the
    /// parameter types and the bound values, keyed by tenant, request type and route.
    /// </summary>
    public class DataApiOptions
    {
        public GetApiOptions GetOptions { get; set; }
        public SetApiOptions SetOptions { get; set; }
        public int RequestTypeId { get; set; }
        public int TenantId { get; set; }
        public bool EnableLog { get; set; }
        public long DataApiId { get; set; }
        public string ApiName { get; set; }
        public int ApiTypeId { get; set; }
        public Dictionary<string, object> AliasNames { get; set; }
        /// <summary>
        /// A Dictionary&lt;string, string&gt; of parameter name to type name.
        /// </summary>
        public object DataTypes { get; set; }
        /// <summary>
        /// The manager instance the method is invoked on.
        /// </summary>
        public object Constructor { get; set; }
        public string MethodFullName { get; set; }
        public List<Type> ParamTypes { get; set; }
        public List<object> RequestParameters { get; set; }
    }
}
