using System;
using System.Collections.Generic;
using System.Data;
using Ellano.Data.Extensions.Attributes;
using Ellano.Platform.Data;
using Ellano.Platform.Managers;
using Npgsql;

namespace Tests.EllanoPlatform
{
    /// <summary>
    /// The rows and test tables the Ellano tests need, written once per process on both databases:
    /// tenant 1, its admin user and the static session, two tables for repository round trips and the
    /// table the test forms save their records to (ModulesTestData).
    /// </summary>
    public static class EllanoTestData
    {
        private const string Sql = @"
create table if not exists ellanotest_items (itemid bigserial primary key, tag text, name text, quantity integer, createddate timestamp default now());
create table if not exists ellanotest_notes (noteid text primary key, body text);
create table if not exists ellanotest_formrecords (recordid bigserial primary key, title text, amount integer, duedate timestamp);
insert into ellano_tenants (tenantid, tenantname) values (1, 'Tenant 1') on conflict do nothing;
insert into ellano_identities (userid, username, tenantid, permissionlevel) values (1, 'admin', 1, 3) on conflict do nothing;
insert into ellano_sessions (sessionid, userid, tenantid, isstatic) values ('<static-session-id>', 1, 1, true) on conflict do nothing;";

        private static readonly Lazy<bool> _written = new Lazy<bool>(() =>
        {
            // The platform's DbContext sets Npgsql's timestamp behaviour; it must do so before Npgsql is first used.
            new Ellano.Data.DbContext();
            foreach (var database in new[] { "common_410", "tenant_410" })
            {
                Run(database, Sql);
            }
            return true;
        });

        /// <summary>
        /// Runs SQL straight on a database, with values as parameters @p0, @p1 ...; gives the rows it reads.
        /// </summary>
        public static DataTable Run(string database, string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Database=" + database))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    for (var i = 0; i < values.Length; i++)
                    {
                        command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        var table = new DataTable();
                        table.Load(reader);
                        return table;
                    }
                }
            }
        }

        public static void Ensure()
        {
            var written = _written.Value;
        }
    }

    public class TestItem
    {
        public long __Id { get; set; }
        public bool __IsNewEntity { get; set; }
        public long ItemId { get; set; }
        public string Tag { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        public DateTime createddate { get; set; }

        [TableName]
        public string __TableName { get { return "ellanotest_items"; } }
    }

    public class TestNote
    {
        public string __Id { get; set; }
        public bool __IsNewEntity { get; set; }
        public string Body { get; set; }

        [TableName]
        public string __TableName { get { return "ellanotest_notes"; } }
    }

    /// <summary>
    /// A manager as the parts write one, so the tests reach BaseManager's protected reads.
    /// </summary>
    public class TestItemManager : BaseManager
    {
        public SelectResponse<List<TestItem>> List(SelectRequest request)
        {
            return GetList<TestItem>(request);
        }
    }
}
