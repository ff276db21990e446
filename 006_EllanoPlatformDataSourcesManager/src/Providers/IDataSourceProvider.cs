using System.Collections.Generic;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.Keys;

namespace Ellano.Platform.DataSources.Providers
{
    /// <summary>
    /// A data source provider defined in code, with its setting options; RefreshDataSourceProviders
    /// saves each one found.
    /// </summary>
    public interface IDataSourceProvider
    {
        UniqueKey UniqueId { get; }
        string ClassPackage { get; }
        ProviderType ProviderType { get; }
        string DataSourceProviderName { get; }
        IEnumerable<SettingOption> Options { get; }
    }

    /// <summary>
    /// A setting of a data source provider and the values it may take.
    /// </summary>
    public class SettingOption
    {
        public UniqueKey UniqueId { get; set; }
        public string SettingName { get; set; }
        public IEnumerable<SettingValue> Values { get; set; }
    }

    /// <summary>
    /// One value a setting may take.
    /// </summary>
    public class SettingValue
    {
        public SettingValue(string value)
        {
            Value = value;
        }

        public string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
