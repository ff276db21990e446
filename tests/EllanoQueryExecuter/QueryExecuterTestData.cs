using System;
using Tests.EllanoPlatform;

namespace Tests.EllanoQueryExecuter
{
    /// <summary>
    /// The rows the query executer's tests need: a stored script (ellano_tenantprocedure, on the tenant's database)
    /// and what each script leaves behind (a row in ellanotest_items tagged by the test, on the database it ran on).
    /// </summary>
    public static class QueryExecuterTestData
    {
        private static object Scalar(string database, string sql, params object[] values)
        {
            return EllanoTestData.Run(database, sql, values).Rows[0][0];
        }

        private const string ErrorForm = "Ellano_Platform_Apps_TenantProcedure_App_TenantProcedure_CreateQueryExecutionForm";

        private static readonly Lazy<bool> _formWritten = new Lazy<bool>(() =>
        {
            EllanoTestData.Run("tenant_410", "insert into ellanoforms_forms (formname, formuniqueid, tablename, primarykeycolumn) select 'query execution', @p0, 'ellano_queryexecution', 'queryexecutionid' "
                + "where not exists (select 1 from ellanoforms_forms where formuniqueid = @p0)", ErrorForm);
            return true;
        });

        /// <summary>
        /// The form the provider saves a failed database through, on tenant 1's database.
        /// </summary>
        public static void EnsureErrorForm()
        {
            var written = _formWritten.Value;
        }

        /// <summary>
        /// A workflow stage of tenant 1 with the status; gives its id.
        /// </summary>
        public static long AddStage(int stageStatusId)
        {
            return Convert.ToInt64(Scalar("tenant_410", "insert into ellanoapps_stages (stagestatusid) values (@p0) returning stageid", stageStatusId));
        }

        /// <summary>
        /// A tenant connected to the common store (connection type 3) whose database is <paramref name="database"/>; gives its id.
        /// </summary>
        public static long AddConnectedTenant(string database)
        {
            return Convert.ToInt64(Scalar("common_410", "insert into ellanocommon_connectedtenants (connectiontypeid, nsdbconstr) values (3, @p0) returning connectedtenantid", database));
        }

        /// <summary>
        /// The databases and messages saved through the error form for a procedure ("db: message", one a line).
        /// </summary>
        public static string Errors(long procedureAppId)
        {
            return Convert.ToString(Scalar("tenant_410", "select string_agg(dbname || ': ' || errormessage, E'\\n') from ellano_queryexecution where procedureappid = @p0", procedureAppId));
        }

        /// <summary>
        /// Stores a script for tenant 1 and gives its version guid and procedureappid.
        /// </summary>
        public static (string VersionGuid, long ProcedureAppId) AddProcedure(int executionType, string childTenantIds, string query)
        {
            var versionGuid = Guid.NewGuid().ToString();
            var id = Scalar("tenant_410", "insert into ellano_tenantprocedure (name, executiontype, childtenantids, query, versionguid) values ('test', @p0, @p1, @p2, @p3) returning procedureappid",
                executionType, childTenantIds, query, versionGuid);
            return (versionGuid, Convert.ToInt64(id));
        }

        /// <summary>
        /// A script that leaves a row tagged <paramref name="tag"/> on the database it runs on, and fails on
        /// <paramref name="failOn"/>.
        /// </summary>
        public static string Script(string tag, string failOn = "")
        {
            return "do $$ begin if current_database() = '" + failOn + "' then raise exception 'script failed on %', current_database(); end if; "
                + "insert into ellanotest_items (tag, name) values ('" + tag + "', current_database()); end $$";
        }

        /// <summary>
        /// Whether the script tagged <paramref name="tag"/> ran on the database.
        /// </summary>
        public static bool Ran(string database, string tag)
        {
            return Convert.ToInt64(Scalar(database, "select count(*) from ellanotest_items where tag = @p0", tag)) > 0;
        }
    }
}
