namespace Ellano.Platform.DataSources.Enums
{
    /// <summary>
    /// Where a queued API call stands.
    /// </summary>
    public enum ApiStatus
    {
        Submitted = 1,
        Executing = 2,
        Completed = 3,
        Failed = 4
    }
}
