/*
 * Holds the fields a client sends to SaveReport. ReportId 0 makes Repository.Save insert a row and
 * any other value updates that row; because it has no DataSourceId or InstalledAppId, those
 * columns are never written from it.
 */
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Platform.Analytics.Requests
{
    public class Report
    {
        public long ReportId { get; set; }
        public string ReportName { get; set; }
        public int ReportTypeId { get; set; }
        public long DataListId { get; set; }
        public long ReportGroupId { get; set; }
        public string ReportColumns { get; set; }
        public string ChartColumns { get; set; }
        public string ReportQuery { get; set; }
        public string UniqueId { get; set; }
        public string SortColumns { get; set; }

        [TableName]
        public string __TableName { get { return "ellanoanalytics_reports"; } }
    }
}
