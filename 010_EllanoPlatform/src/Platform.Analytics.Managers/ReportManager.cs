/*
 * Serves reports from the repository through BaseManager's GetSingle, where each lookup puts one
 * equality condition on the request and reads a single row. Running a report wraps its stored
 * query in an outer select so that a static filter can refer to its columns, and returns the rows
 * as JSON text. Export copies a report into the portable Providers.Report and names its installed
 * app by unique id. Import resolves that id back through IAppManager and then saves, updating the
 * report with the same unique id when one exists.
 */
using System.Collections.Generic;
using System.Data;
using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Analytics.Requests;
using Ellano.Platform.Apps.Managers;
using Ellano.Platform.Data;
using Ellano.Platform.Managers;
using Newtonsoft.Json;

namespace Ellano.Platform.Analytics.Managers
{
    /// <summary>
    /// Reports (table ellanoanalytics_reports). A report runs its stored query (ReportQuery); a
    /// static filter is a condition on the query's columns.
    /// </summary>
    internal class ReportManager : BaseManager, IReportManager
    {
        public SelectResponse<Infos.Report> GetReport(SelectRequest request, long reportId)
        {
            request.Filter(Exp.Eq("ReportId", reportId));
            return GetSingle<Infos.Report>(request);
        }

        public SelectResponse<Infos.Report> GetReport(SelectRequest request, string uniqueId)
        {
            request.Filter(Exp.Eq("UniqueId", uniqueId));
            return GetSingle<Infos.Report>(request);
        }

        public SelectResponse<Infos.Report> GetReportsByReportName(SelectRequest request, string reportName)
        {
            request.Filter(Exp.Eq("ReportName", reportName));
            return GetSingle<Infos.Report>(request);
        }

        public SelectResponse<ReportData> GetTableData(ActionRequest request, ReportViewer reportViewer)
        {
            // Always asks for "JSONarray" and passes on the viewer's filter and parameters; a
            // failed run keeps its code and message in the error returned here.
            var rows = GetReportjson(SelectRequest.FromRequest(request), reportViewer.ReportId, reportViewer.StaticFilter, "JSONarray", reportViewer.Parameters);
            if (rows.Status != ResponseStatus.Success)
            {
                return SelectResponse<ReportData>.CreateErrorResponse(rows.Code, rows.Message);
            }
            // TotalRecords is the row count of the run, since the query is not paged.
            return SelectResponse<ReportData>.CreateSuccessResponse("", new ReportData { Data = rows.Result }, rows.TotalRecords);
        }

        /// <summary>
        /// The rows of the report's query that the static filter (empty: none) keeps, as a JSON
        /// array of objects keyed by column name. The filter's values are the parameters (@name).
        /// </summary>
        public SelectResponse<string> GetReportjson(SelectRequest request, long reportId, string staticFilter, string returnType, List<Parameter> parameters = null)
        {
            // Only a null Result is checked, so a missing report and a lookup that yields no
            // report both end in the "417" response.
            var report = GetReport(request, reportId).Result;
            if (report == null)
            {
                return SelectResponse<string>.CreateErrorResponse("417", "Report Not Found");
            }
            // Example: the query "select id, total from orders" with the filter "total > @min"
            // runs as "select * from (select id, total from orders) report where total > @min". A
            // blank or whitespace-only filter adds no where clause, and the alias names the
            // derived table.
            var sql = "select * from (" + report.ReportQuery + ") report" + (string.IsNullOrWhiteSpace(staticFilter) ? "" : " where " + staticFilter);
            // Null parameters become an empty list, so a query without @names runs as it is.
            DataTable rows = GetDataTable(request, sql, parameters ?? new List<Parameter>());
            // JsonConvert writes a DataTable as an array of objects, one per row, keyed by column
            // name; the count is the number of rows returned.
            return SelectResponse<string>.CreateSuccessResponse("", JsonConvert.SerializeObject(rows), rows.Rows.Count);
        }

        /// <summary>
        /// Inserts the report (ReportId 0) or updates it. Result: the saved report.
        /// </summary>
        public ActionResponse<Infos.Report> SaveReport(ActionRequest request, Requests.Report report)
        {
            // Requests.Report has no DataSourceId or InstalledAppId, and Save writes only columns
            // that have a matching property, so an update leaves those two columns as stored.
            var saved = _repository.Save(request, report);
            if (saved.Status != ResponseStatus.Success)
            {
                return ActionResponse<Infos.Report>.CreateErrorResponse(saved.Code, saved.Errors);
            }
            // Reads the row back with a fresh request, so the result holds every stored column and
            // not only the ones the request type carries.
            return ActionResponse<Infos.Report>.CreateSuccessResponse(saved.Message, GetReport(SelectRequest.FromRequest(request), saved.Result.ReportId).Result);
        }

        public Providers.Report ExportReport(SelectRequest request, long reportId, string installedAppUniqueId)
        {
            var report = GetReport(request, reportId).Result;
            if (report == null)
            {
                return null;
            }
            // Only portable fields are copied: ReportId, DataListId, ReportGroupId and
            // InstalledAppId are left out, and the app is named by the unique id the caller
            // supplies.
            return new Providers.Report
            {
                UniqueId = report.UniqueId,
                ReportName = report.ReportName,
                ReportTypeId = report.ReportTypeId,
                ReportColumns = report.ReportColumns,
                ChartColumns = report.ChartColumns,
                ReportQuery = report.ReportQuery,
                SortColumns = report.SortColumns,
                DataSourceId = report.DataSourceId,
                InstalledAppUniqueId = installedAppUniqueId
            };
        }

        /// <summary>
        /// Stores an exported report, replacing the report of the same unique id; as a duplicate
        /// its unique id gets "_duplicate".
        /// </summary>
        public ActionResponse<Infos.Report> ImportReport(ActionRequest request, Providers.Report report, bool isDuplicate)
        {
            var srequest = SelectRequest.FromRequest(request);
            // Example: importing "sales" as a duplicate stores or overwrites "sales_duplicate" and
            // leaves "sales" untouched; importing it the same way again overwrites that same
            // duplicate.
            var uniqueId = isDuplicate ? report.UniqueId + "_duplicate" : report.UniqueId;
            // A match keeps its ReportId, so the save below updates that row; a new Infos.Report
            // starts with ReportId 0, the empty key that makes Save insert.
            var entity = GetReport(srequest, uniqueId).Result ?? new Infos.Report();
            entity.UniqueId = uniqueId;
            entity.ReportName = report.ReportName;
            entity.ReportTypeId = report.ReportTypeId;
            entity.ReportColumns = report.ReportColumns;
            entity.ChartColumns = report.ChartColumns;
            entity.ReportQuery = report.ReportQuery;
            entity.SortColumns = report.SortColumns;
            entity.DataSourceId = report.DataSourceId;
            // With no app unique id, InstalledAppId stays as it was (0 for a new report); an id
            // that names no installed app sets it to 0.
            if (!string.IsNullOrEmpty(report.InstalledAppUniqueId))
            {
                var app = DependencyConfig.Resolve<IAppManager>().GetInstalledApp(srequest, report.InstalledAppUniqueId).Result;
                entity.InstalledAppId = app == null ? 0 : app.InstalledAppId;
            }
            return _repository.Save(request, entity);
        }
    }
}
