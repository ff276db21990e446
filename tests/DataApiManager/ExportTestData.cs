using System;
using Ellano.Platform.Apps.Infos;
using Npgsql;

namespace Tests.DataApiManager
{
    /// <summary>
    /// Rows of the platform modules that exported data APIs refer to (installed apps, reports, forms),
    /// written straight into tenant 1's database with fresh unique ids.
    /// </summary>
    public static class ExportTestData
    {
        private static object Execute(string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Database=tenant_410"))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    foreach (var value in values)
                    {
                        command.Parameters.Add(new NpgsqlParameter { Value = value });
                    }
                    return command.ExecuteScalar();
                }
            }
        }

        public static InstalledApp InstallApp()
        {
            var uniqueId = "test_app_" + Guid.NewGuid().ToString("N");
            return new InstalledApp { UniqueId = uniqueId, InstalledAppId = (long)Execute("insert into ellanoapps_installedapps (uniqueid) values ($1) returning installedappid", uniqueId) };
        }

        public static void DeleteForm(long formId)
        {
            Execute("delete from ellanoforms_forms where formid = $1", formId);
        }

        public static void DeleteReport(long reportId)
        {
            Execute("delete from ellanoanalytics_reports where reportid = $1", reportId);
        }
    }
}
