namespace Ellano.Platform.DataSources.Enums
{
    /// <summary>
    /// Where a data API runs: a manager method of the platform, or an outside service.
    /// </summary>
    public enum ApiType
    {
        DataApi = 1,
        Integration = 2
    }
}
