namespace Ellano.Platform.DataSources.Enums
{
    /// <summary>
    /// The kind of a data list (4 is a report list).
    /// </summary>
    public enum DataListType
    {
        List = 1,
        Report = 4
    }

    /// <summary>
    /// How a data list's query is written: by the designer (1) or as SQL text.
    /// </summary>
    public enum QueryType
    {
        Designer = 1,
        Sql = 2
    }

    /// <summary>
    /// The data source a code-defined data list reads.
    /// </summary>
    public enum DataSourceType
    {
        Platform = 1,
        Report = 2
    }

    /// <summary>
    /// The kind of a data source provider.
    /// </summary>
    public enum ProviderType
    {
        Database = 1
    }
}
