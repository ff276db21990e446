/*
 * Builds the unique key for the TenantProcedureExcution action provider from the fixed company,
 * module type, module and app values in KeyParameters; UniqueId returns this key.
 */
using Ellano.Platform.Forms.Providers;
using Ellano.Platform.Keys;

namespace Ellano.QueryExecuter
{
    internal static class KeyParameters
    {
        public static string Company = "Ellano";
        public static ModuleType ModuleType = ModuleType.Apps;
        public static string Module = "QueryExecuter";
        public static string App = "QueryExecuter";
    }
    public static class Actions
    {
        public static UniqueKey TenantProcedureExcution = new UniqueKey(KeyParameters.Company,
           KeyParameters.ModuleType,
           KeyParameters.Module,
           KeyParameters.App,
           UniqueType.ActionProvider,
           "TenantProcedureExcution"
           );
    }
}
