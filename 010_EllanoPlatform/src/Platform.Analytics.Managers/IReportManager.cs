/*
 * Declares the report operations: three single-row lookups, running a report's stored query with
 * an optional filter and parameters, saving, and moving a report between databases. What
 * ExportReport returns is the input ImportReport expects.
 */
using System.Collections.Generic;
using Ellano.Data;
using Ellano.Platform.Analytics.Requests;
using Ellano.Platform.Data;

namespace Ellano.Platform.Analytics.Managers
{
    /// <summary>
    /// Reports: look up, run, save, export and import.
    /// </summary>
    public interface IReportManager
    {
        SelectResponse<Infos.Report> GetReport(SelectRequest request, long reportId);
        SelectResponse<Infos.Report> GetReport(SelectRequest request, string uniqueId);
        SelectResponse<Infos.Report> GetReportsByReportName(SelectRequest request, string reportName);
        /// <summary>
        /// The report's rows; Result.Data holds them.
        /// </summary>
        SelectResponse<ReportData> GetTableData(ActionRequest request, ReportViewer reportViewer);
        SelectResponse<string> GetReportjson(SelectRequest request, long reportId, string staticFilter, string returnType, List<Parameter> parameters = null);
        ActionResponse<Infos.Report> SaveReport(ActionRequest request, Requests.Report report);
        /// <summary>
        /// Returns null, not an error response, when no report has that id.
        /// </summary>
        Providers.Report ExportReport(SelectRequest request, long reportId, string installedAppUniqueId);
        ActionResponse<Infos.Report> ImportReport(ActionRequest request, Providers.Report report, bool isDuplicate);
    }
}
