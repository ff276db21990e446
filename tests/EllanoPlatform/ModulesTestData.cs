using System;
using Ellano.Data;
using Ellano.Data.Extensions.Attributes;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Infos;
using Npgsql;

namespace Tests.EllanoPlatform
{
    /// <summary>
    /// What the tests of the platform modules need: a table that a test form saves its records to
    /// (created once per process on both databases), and a form of it for each test.
    /// </summary>
    public static class ModulesTestData
    {
        private const string Sql = "create table if not exists ellanotest_formrecords (recordid bigserial primary key, title text, amount integer, duedate timestamp);";

        private static readonly Lazy<bool> _written = new Lazy<bool>(() =>
        {
            EllanoTestData.Ensure();
            foreach (var database in new[] { "common_410", "tenant_410" })
            {
                using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Database=" + database))
                {
                    connection.Open();
                    using (var command = new NpgsqlCommand(Sql, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            return true;
        });

        public static void Ensure()
        {
            var written = _written.Value;
        }

        /// <summary>
        /// A new form (its own unique id) whose records go to ellanotest_formrecords.
        /// </summary>
        public static Form SaveForm(ActionRequest request)
        {
            var form = new Form { FormName = "test records", FormUniqueId = Guid.NewGuid().ToString(), TableName = "ellanotest_formrecords", PrimaryKeyColumn = "RecordId" };
            return DependencyConfig.Resolve<IRepository>().Save(request, form).Result;
        }
    }

    public class TestFormRecord
    {
        public long RecordId { get; set; }
        public string Title { get; set; }
        public int Amount { get; set; }
        public DateTime? DueDate { get; set; }

        [TableName]
        public string __TableName { get { return "ellanotest_formrecords"; } }
    }
}
