namespace Ellano.Platform.DataSources.Args
{
    /// <summary>
    /// The request type ids the older registry refresh writes (as RequestType: 2, 3, 5).
    /// </summary>
    public enum RequestTypes
    {
        Select = 2,
        Action = 3,
        Delete = 5
    }

    /// <summary>
    /// The execution type ids the older registry refresh writes (1: a manager method).
    /// </summary>
    public enum ExecutionTypes
    {
        Default = 1
    }

    /// <summary>
    /// The API type ids the older registry refresh writes (1: a data API).
    /// </summary>
    public enum DataApiTypes
    {
        DataApi = 1
    }
}
