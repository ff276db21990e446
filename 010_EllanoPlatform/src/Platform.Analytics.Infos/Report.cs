namespace Ellano.Platform.Analytics.Infos
{
    public class Report
    {
        public long ReportId { get; set; }
        public string ReportName { get; set; }
        public string UniqueId { get; set; }
        public long DataSourceId { get; set; }
        public long InstalledAppId { get; set; }
    }
}
