namespace Ellano.Platform.Data
{
    /// <summary>
    /// Outcome of a request. The parts name a failure Error, Fail, Failure or Failed; all four are
    /// the same value, so a check with any of them matches a failed response. The numbers are the
    /// ones the logs store (0 success, 2 failure).
    /// </summary>
    public enum ResponseStatus
    {
        Success = 0,
        Error = 2,
        Fail = Error,
        Failure = Error,
        Failed = Error
    }
}
