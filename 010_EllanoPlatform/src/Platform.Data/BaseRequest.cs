namespace Ellano.Platform.Data
{
    /// <summary>
    /// Base of the request DTOs that a data API binds from JSON.
    /// </summary>
    public abstract class BaseRequest
    {
    }
}
