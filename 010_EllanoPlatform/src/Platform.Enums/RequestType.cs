namespace Ellano.Platform.Enums
{
    /// <summary>
    /// The kind of a data API call, as the data-API tables store it (RequestTypeId).
    /// </summary>
    public enum RequestType
    {
        Select = 2,
        Action = 3,
        Update = 4,
        Delete = 5
    }
}
