using System;

namespace Ellano.Platform.DataSources.Attributes
{
    /// <summary>
    /// What a manager method is registered as in the data-API catalogue: its route (package, app,
    /// module, method name), the names of its plain parameters in slot order, and whether the
    /// route carries an id value or logs its calls.
    /// </summary>
    public abstract class MethodAttribute : Attribute
    {
        public string ApiName { get; set; }
        public string PackageName { get; set; }
        public string AppName { get; set; }
        public string ModuleName { get; set; }
        public string MethodName { get; set; }
        public string Description { get; set; }
        public string UniqueName { get; set; }
        public bool HasIdValue { get; set; }
        public bool EnableLog { get; set; }
        public string ParamName1 { get; set; }
        public string ParamName2 { get; set; }
        public string ParamName3 { get; set; }
        public string ParamName4 { get; set; }
        public string ParamName5 { get; set; }
        public string ParamName6 { get; set; }
        public string ParamName7 { get; set; }
        public string ParamName8 { get; set; }
    }

    /// <summary>
    /// A read route (request type 2).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SelectMethodAttribute : MethodAttribute
    {
    }

    /// <summary>
    /// A write or action route (request type 3).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ActionMethodAttribute : MethodAttribute
    {
    }

    /// <summary>
    /// A delete route (request type 5).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DeleteMethodAttribute : MethodAttribute
    {
    }
}
