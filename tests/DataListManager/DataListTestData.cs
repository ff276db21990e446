using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ellano.Data;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Enums;
using Ellano.Platform.DataSources.Providers;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Keys;
using Tests.EllanoPlatform;

namespace Tests.DataListManager
{
    /// <summary>
    /// What the data-list tests query: customers and their orders (tables created once per process
    /// on both databases), the doc properties of their columns, and rows of one customer region per test.
    /// </summary>
    public static class DataListTestData
    {
        private const string Sql = @"
create table if not exists ellanotest_dlcustomers (customerid bigserial primary key, customername text, region text);
create table if not exists ellanotest_dlorders (orderid bigserial primary key, customerid bigint, quantity integer, amount numeric, placed timestamp, paid boolean, note text);";

        public const string Customers = "ellanotest_dlcustomers";
        public const string Orders = "ellanotest_dlorders";

        /// <summary>
        /// Doc property id by "table.column", in the tenant database.
        /// </summary>
        public static Dictionary<string, DocProperty> Properties { get; private set; }

        private static readonly Lazy<bool> _written = new Lazy<bool>(() =>
        {
            foreach (var database in new[] { "common_410", "tenant_410" })
            {
                EllanoTestData.Run(database, Sql);
            }
            var request = new ActionRequest { Identity = new Ellano.Security.Principal.AppIdentity("admin", 1) };
            var docTypeId = DateTime.UtcNow.Ticks;
            Properties = new[] { Customers + ".customerid", Customers + ".customername", Customers + ".region", Orders + ".customerid", Orders + ".amount", Orders + ".paid" }
                .ToDictionary(name => name, name => DependencyConfig.Resolve<IRepository>().Save(request, new DocProperty
                {
                    DocTypeId = docTypeId + (name.StartsWith(Customers) ? 0 : 1), PropTableName = name.Split('.')[0], DocPropertyName = name.Split('.')[1]
                }).Result);
            return true;
        });

        public static void Ensure()
        {
            var written = _written.Value;
        }

        /// <summary>
        /// Two customers of a new region, the first with a paid and an unpaid order, the second with a
        /// paid one; returns the region.
        /// </summary>
        public static string AddRegion()
        {
            var region = "r" + Guid.NewGuid().ToString("N");
            EllanoTestData.Run("tenant_410", $@"
with a as (insert into {Customers} (customername, region) values ('Ann ' || @p0, @p0) returning customerid),
     b as (insert into {Customers} (customername, region) values ('Bob ' || @p0, @p0) returning customerid)
insert into {Orders} (customerid, quantity, amount, placed, paid, note)
select customerid, 1, 10.5, now(), true, 'first' from a union all select customerid, 2, 20, now(), false, null from a
union all select customerid, 3, 30.25, now(), true, 'third' from b;", region);
            return region;
        }

        /// <summary>
        /// The rows of a query run straight on the tenant database, each as its values joined by '|', sorted.
        /// </summary>
        public static List<string> Rows(string sql, params object[] values)
        {
            return Rows(EllanoTestData.Run("tenant_410", sql, values).Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => v.ToString()).ToArray()));
        }

        public static List<string> Rows(IEnumerable<string[]> rows)
        {
            return rows.Select(r => string.Join("|", r)).OrderBy(r => r).ToList();
        }
    }

    /// <summary>
    /// A data list defined in code, for RefreshDataLists.
    /// </summary>
    internal class TestOrdersDataListProvider : IDataListProvider
    {
        public UniqueKey UniqueKey { get { return new UniqueKey("ellanotest_datalists_orders"); } }
        public string DataListName { get { return "ellanotest orders"; } }
        public DataListType DataListType { get { return DataListType.List; } }
        public QueryType QueryType { get { return QueryType.Sql; } }
        public string SearchColumns { get { return "note"; } }
        public string ContactColumns { get { return null; } }
        public string Parameters { get { return null; } }
        public string QueryString { get { return "select orderid, amount, note from " + DataListTestData.Orders; } }
        public string SortBy { get { return "orderid"; } }
        public bool IsStoredProcedure { get { return false; } }
        public string ClassPackage { get { return GetType().AssemblyQualifiedName; } }
        public DataSourceType DataSource { get { return DataSourceType.Platform; } }
    }

    /// <summary>
    /// A data source provider defined in code, with one setting of two values, for RefreshDataSourceProviders.
    /// </summary>
    internal class TestFilesDataSourceProvider : IDataSourceProvider
    {
        public UniqueKey UniqueId { get { return new UniqueKey("ellanotest_datasourceproviders_files"); } }
        public string ClassPackage { get { return GetType().AssemblyQualifiedName; } }
        public ProviderType ProviderType { get { return ProviderType.Database; } }
        public string DataSourceProviderName { get { return "Test files"; } }

        public IEnumerable<SettingOption> Options
        {
            get
            {
                return new[] { new SettingOption { UniqueId = new UniqueKey("ellanotest_settingoptions_format"), SettingName = "format", Values = new[] { new SettingValue("csv"), new SettingValue("json") } } };
            }
        }
    }

    /// <summary>
    /// A second data source provider, without setting options.
    /// </summary>
    internal class TestMailDataSourceProvider : IDataSourceProvider
    {
        public UniqueKey UniqueId { get { return new UniqueKey("ellanotest_datasourceproviders_mail"); } }
        public string ClassPackage { get { return GetType().AssemblyQualifiedName; } }
        public ProviderType ProviderType { get { return ProviderType.Database; } }
        public string DataSourceProviderName { get { return "Test mail"; } }
        public IEnumerable<SettingOption> Options { get { return null; } }
    }
}
