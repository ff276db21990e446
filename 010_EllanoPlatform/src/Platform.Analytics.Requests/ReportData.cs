namespace Ellano.Platform.Analytics.Requests
{
    /// <summary>
    /// The rows a report returns (Data: JSON).
    /// </summary>
    public class ReportData
    {
        public string Data { get; set; }
    }
}
