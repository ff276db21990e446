using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.Keys;

namespace Ellano.Platform.DataSources.Providers
{
    /// <summary>
    /// A data list defined in code; RefreshDataLists saves each one found.
    /// </summary>
    public interface IDataListProvider
    {
        UniqueKey UniqueKey { get; }
        string DataListName { get; }
        DataListType DataListType { get; }
        QueryType QueryType { get; }
        string SearchColumns { get; }
        string ContactColumns { get; }
        string Parameters { get; }
        string QueryString { get; }
        string SortBy { get; }
        bool IsStoredProcedure { get; }
        /// <summary>
        /// The providing class, e.g. its assembly-qualified name.
        /// </summary>
        string ClassPackage { get; }
        DataSourceType DataSource { get; }
    }
}
