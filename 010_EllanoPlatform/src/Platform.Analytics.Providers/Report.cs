/*
 * Holds the portable form of a report that ExportReport produces and ImportReport reads. Apart
 * from DataSourceId it carries no database ids, and it names the installed app by unique id
 * instead of by number.
 */
namespace Ellano.Platform.Analytics.Providers
{
    /// <summary>
    /// A report as exported for import elsewhere (XML-serializable).
    /// </summary>
    public class Report
    {
        public string UniqueId { get; set; }
        public string ReportName { get; set; }
        public int ReportTypeId { get; set; }
        public string ReportColumns { get; set; }
        public string ChartColumns { get; set; }
        public string ReportQuery { get; set; }
        public string SortColumns { get; set; }
        public long DataSourceId { get; set; }
        public string InstalledAppUniqueId { get; set; }
    }
}
