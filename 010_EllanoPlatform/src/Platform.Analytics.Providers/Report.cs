namespace Ellano.Platform.Analytics.Providers
{
    /// <summary>
    /// A report as exported for import elsewhere (XML-serializable).
    /// </summary>
    public class Report
    {
        public string UniqueId { get; set; }
    }
}
