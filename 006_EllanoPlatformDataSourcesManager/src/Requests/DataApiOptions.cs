using System;
using System.Collections.Generic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// What BuildRequest binds a method's arguments from: the options of the call, the alias and
    /// type maps of the data API and the parameter types of the method.
    /// </summary>
    public class DataApiOptions
    {
        public Dictionary<string, object> AliasNames { get; set; }
        /// <summary>
        /// A Dictionary&lt;string, string&gt; of parameter name to type name.
        /// </summary>
        public object DataTypes { get; set; }
        public List<object> RequestParameters { get; set; }
        public List<Type> ParamTypes { get; set; }
        public GetApiOptions GetOptions { get; set; }
        public SetApiOptions SetOptions { get; set; }
    }
}
