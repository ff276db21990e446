/*
 * Tests DataListManager against order, customer and region tables that DataListTestData prepares
 * before each test. It covers saving lists from SQL text and reading them back by several keys,
 * the column strings, flat table and report a list gets, and the column types taken from a query.
 * It also covers export and import into the common store, repeatable refreshes, data sources and
 * their settings, and designer queries that BuildQuery turns into SQL. Names and ids carry a Guid,
 * ticks or a fresh region, so runs against one database do not see each other's rows.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Analytics.Managers;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Entities;
using Ellano.Platform.DataSources.Managers;
using Tests.DataApiManager;
using Tests.DataListManager;
using Xunit;
using Infos = Ellano.Platform.DataSources.Infos;
using Requests = Ellano.Platform.DataSources.Requests;

namespace Tests
{
    public class DataListManagerTests : DataSourcesTest<IDataListManager>
    {
        public DataListManagerTests()
        {
            // Runs before every test, because xUnit builds a new instance of the class for each
            // test.
            DataListTestData.Ensure();
        }

        private Infos.DataList Save(string name, string query, int typeId = 1, bool flat = false, long dataSourceId = 0)
        {
            // QueryTypeId 2 is used for lists saved from SQL text; SortBy "1" is read back by the
            // first test. Any failure stops the test with the response message.
            var response = _manager.SaveDataList(_request, new Requests.DataList { DataListName = name, QueryString = query, QueryTypeId = 2, DataListTypeId = typeId, IsFlatTable = flat, DataSourceId = dataSourceId, SortBy = "1" });
            Assert.True(response.Status == ResponseStatus.Success, response.Message);
            return response.Result;
        }

        private static List<(string, string, int)> Columns(IEnumerable<Infos.DataListColumn> columns)
        {
            // Reduces columns to (name, alias, type id) tuples sorted by alias, so comparisons
            // ignore the order the manager returns them in.
            return columns.Select(c => (c.ColumnName, c.AliasName, c.DataTypeId)).OrderBy(c => c.AliasName).ToList();
        }

        [Fact]
        public void A_saved_list_is_read_by_id_unique_id_name_and_data_source()
        {
            var name = "ellanotest list " + Guid.NewGuid().ToString("N");
            // Ticks give a data source id that no earlier run used, so by-data-source lookups see
            // only this test's lists.
            var dataSourceId = DateTime.UtcNow.Ticks;
            var saved = Save(name, "select orderid from " + DataListTestData.Orders, dataSourceId: dataSourceId);
            // A type 4 list on the same data source; the by-data-source lookups below still return
            // a single list, so this one is not among them.
            Save(name + " report", "select orderid from " + DataListTestData.Orders, 4, dataSourceId: dataSourceId);

            var byId = _manager.GetDataList(Select(), saved.DataListId).Result;
            Assert.Equal((name, "1"), (byId.DataListName, byId.SortBy));
            // The unique id is "ellano_" followed by the name, spaces kept.
            Assert.Equal(saved.DataListId, _manager.GetDataList(Select(), "ellano_" + name).Result.DataListId);
            Assert.Equal(saved.DataListId, _manager.GetDataListById(Select(), saved.DataListId).Result.DataListId);
            Assert.Contains(_manager.GetDataLists(Select()).Result, l => l.DataListId == saved.DataListId);
            // The autocomplete option matching the name carries the list id as a string in
            // SelectValue.
            var option = Assert.Single(_manager.DataListAutoComplete(Select(), name, null).Result, o => o.SelectText == name);
            Assert.Equal(saved.DataListId.ToString(), option.SelectValue);
            Assert.Equal(saved.DataListId, Assert.Single(_manager.GetDataListByDataSources(Select(), dataSourceId).Result).DataListId);
            // The lookup by data source and list id together must also return exactly one list.
            Assert.Single(_manager.GetDataListByDataSource(Select(), dataSourceId, saved.DataListId).Result);
        }

        [Fact]
        public void Refreshed_providers_and_their_setting_options_are_read()
        {
            var refreshed = _manager.RefreshDataSourceProviders(_request);
            Assert.True(refreshed.Status == ResponseStatus.Success, refreshed.Message);

            // Providers refreshed above are found by unique id, and then again by numeric id on
            // the next line.
            var provider = _manager.GetDataSourceProvider(Select(), "ellanotest_datasourceproviders_files").Result;
            Assert.Equal("Test files", provider.DataSourceProviderName);
            Assert.Equal("Database", _manager.GetDataSourceProvider(Select(), provider.DataSourceProviderId).Result.ProviderType);
            Assert.Contains(_manager.GetDataSourceProviders(Select()).Result, p => p.DataSourceProviderId == provider.DataSourceProviderId);
            // A setting option is looked up by its unique id within one provider.
            Assert.Equal("format", _manager.GetSourceSettingOptions(Select(), "ellanotest_settingoptions_format", provider.DataSourceProviderId).Result.SettingName);
        }

        [Fact]
        public void Saving_a_list_stores_its_query_strings_flat_table_and_report()
        {
            // A fresh region makes the where clause select only the rows created now.
            var region = DataListTestData.AddRegion();
            var query = $"select o.orderid, o.amount from {DataListTestData.Orders} o join {DataListTestData.Customers} c on c.customerid = o.customerid where c.region = '{region}'";
            // Type 4 with IsFlatTable set makes the save also build a table named after the list
            // and a report of the same name.
            var saved = Save("ellanotest_dlflat", query, 4, true);

            var entity = DependencyConfig.Resolve<IRepository>().Get<DataListEntity>(Select(), saved.DataListId);
            // ColumnString is the text between select and from, leading and trailing spaces kept.
            Assert.Equal(" o.orderid, o.amount ", entity.ColumnString);
            // In this interpolated string "{{{{" yields "{{", so the stored query has the literal
            // {{columns}} placeholder in place of the column list.
            Assert.Equal($"select {{{{columns}}}} from {DataListTestData.Orders} o join {DataListTestData.Customers} c on c.customerid = o.customerid where c.region = '{region}'", entity.ReplaceQueryString);
            // The flat table holds the query's rows, its columns named without the table alias.
            Assert.Equal(DataListTestData.Rows(query), DataListTestData.Rows("select orderid, amount from ellanotest_dlflat"));
            var report = DependencyConfig.Resolve<IReportManager>().GetReportsByReportName(Select(), "ellanotest_dlflat").Result;
            Assert.Equal(saved.DataListId, report.DataListId);
            // The report keeps the original query text, unchanged.
            Assert.Equal(query, report.ReportQuery);

            // UpdateDatalistString stores the column string exactly as passed, so it reads back as
            // "orderid" with no added spaces.
            Assert.Equal(ResponseStatus.Success, _manager.UpdateDatalistString(_request, saved.DataListId, "orderid", "select {{columns}} from x").Status);
            Assert.Equal("orderid", DependencyConfig.Resolve<IRepository>().Get<DataListEntity>(Select(), saved.DataListId).ColumnString);
        }

        [Fact]
        public void A_saved_lists_columns_are_its_querys_columns_and_types()
        {
            var saved = Save("ellanotest types " + Guid.NewGuid().ToString("N"),
                "select note, quantity, orderid, amount, placed, paid, coalesce(note, 'none') as notetext from " + DataListTestData.Orders);

            // An expression column keeps the whole expression as ColumnName and its alias as
            // AliasName, and coalesce over the text column gets the same type id as note.
            Assert.Equal(new List<(string, string, int)>
            {
                ("amount", "amount", 5), ("note", "note", 1), ("coalesce(note, 'none')", "notetext", 1), ("orderid", "orderid", 4),
                ("paid", "paid", 9), ("placed", "placed", 7), ("quantity", "quantity", 3)
            }, Columns(_manager._GetDataListColumns(Select(), saved.DataListId).Result));
        }

        [Fact]
        public void A_query_without_from_is_refused_and_nothing_is_saved()
        {
            var name = "ellanotest nofrom " + Guid.NewGuid().ToString("N");
            // "select 1" has no from, and the save answers code "417".
            var response = _manager.SaveDataList(_request, new Requests.DataList { DataListName = name, QueryString = "select 1", QueryTypeId = 2 });

            Assert.Equal("417", response.Code);
            // No list exists under the unique id the save would have used.
            Assert.Null(_manager.GetDataList(Select(), "ellano_" + name).Result);
        }

        [Fact]
        public void An_exported_list_imports_with_its_columns_into_another_store()
        {
            // The note column is saved under the alias remark, which the import must keep.
            var saved = Save("ellanotest export " + Guid.NewGuid().ToString("N"), "select orderid, note as remark from " + DataListTestData.Orders);
            var exported = _manager.ExportDataList(Select(), saved.DataListId);

            // IsCommonRequest sends the import to the common store instead of the tenant store the
            // export came from.
            var common = new ActionRequest { Identity = _request.Identity, IsCommonRequest = true };
            var imported = _manager.ImportDataList(common, exported);

            Assert.True(imported.Status == ResponseStatus.Success, imported.Message);
            Assert.Equal(saved.UniqueId, imported.Result.UniqueId);
            // The imported columns are read through a select request derived from the same common
            // request, so they come from the store the import wrote to.
            var importedColumns = _manager._GetDataListColumns(SelectRequest.FromRequest(common), imported.Result.DataListId).Result;
            // Exported columns are copied into the Infos column type so both sides go through
            // Columns.
            Assert.Equal(Columns(exported.DataListColumns.Select(c => new Infos.DataListColumn { ColumnName = c.ColumnName, AliasName = c.AliasName, DataTypeId = c.DataTypeId })), Columns(importedColumns));
            // Exactly two columns, so the import added no duplicates.
            Assert.Equal(2, importedColumns.Count);
        }

        [Fact]
        public void A_second_refresh_adds_no_list_provider_or_option()
        {
            // Runs every refresh twice; the counts below then show that the second round added no
            // list, column, provider or option.
            for (var i = 0; i < 2; i++)
            {
                Assert.Equal(ResponseStatus.Success, _manager.RefreshDataLists(_request).Status);
                Assert.Equal(ResponseStatus.Success, _manager.RefreshDataLists_old(_request).Status);
                Assert.Equal(ResponseStatus.Success, _manager.RefreshDataSourceProviders(_request).Status);
            }

            var list = Assert.Single(_manager.GetDataLists(Select(Exp.Eq("UniqueId", "ellanotest_datalists_orders"))).Result);
            // The refreshed orders list keeps exactly 3 columns.
            Assert.Equal(3, _manager._GetDataListColumns(Select(), list.DataListId).Result.Count);
            Assert.Single(_manager.GetDataSourceProviders(Select(Exp.Eq("UniqueId", "ellanotest_datasourceproviders_mail"))).Result);
            var provider = Assert.Single(_manager.GetDataSourceProviders(Select(Exp.Eq("UniqueId", "ellanotest_datasourceproviders_files"))).Result);
            var options = DependencyConfig.Resolve<IRepository>().GetList<Infos.SourceSettingOption>(Select(Exp.Eq("DataSourceProviderId", provider.DataSourceProviderId)));
            // Values are sorted first, so only the set csv and json is compared.
            Assert.Equal(new[] { "csv", "json" }, options.Select(o => o.Value).OrderBy(v => v));
        }

        [Fact]
        public void Data_sources_and_settings_are_saved_and_updated()
        {
            // Ticks give a provider id no earlier run used, so the by-provider lookups find only
            // this test's rows.
            var providerId = DateTime.UtcNow.Ticks;
            var name = "ellanotest source " + Guid.NewGuid().ToString("N");
            Assert.Equal(ResponseStatus.Success, _manager.SaveDataSource(_request, new Requests.DataSource { DataSourceName = name, DataSourceProviderId = providerId, UserId = "u1" }).Status);
            // A data source's unique id is "EllanoDataSources_" followed by its name.
            var source = _manager.GetDataSource(Select(), "EllanoDataSources_" + name).Result;
            // Passing the existing DataSourceId updates that row, changing UserId from u1 to u2.
            _manager.SaveDataSource(_request, new Requests.DataSource { DataSourceId = source.DataSourceId, DataSourceName = name, DataSourceProviderId = providerId, UserId = "u2" });

            Assert.Equal("u2", _manager.GetDataSource(Select(), source.DataSourceId).Result.UserId);
            // Still one source for the provider, so the update added no row.
            Assert.Equal(source.DataSourceId, Assert.Single(_manager.GetDataSourcesByProviderId(Select(), providerId).Result).DataSourceId);

            Assert.Equal(ResponseStatus.Success, _manager.SaveDataSourceSetting(_request, new Requests.DataSourceSetting { SettingName = "host", SettingValue = "a", DataSourceProviderId = providerId }).Status);
            var settings = Select(Exp.Eq("DataSourceProviderId", providerId));
            var setting = Assert.Single(DependencyConfig.Resolve<IRepository>().GetList<Infos.DataSourceSetting>(settings));
            // Passing the existing SettingId updates that setting's value from "a" to "b" without
            // adding a row.
            _manager.SaveDataSourceSetting(_request, new Requests.DataSourceSetting { SettingId = setting.SettingId, SettingName = "host", SettingValue = "b", DataSourceProviderId = providerId });
            Assert.Equal("b", Assert.Single(DependencyConfig.Resolve<IRepository>().GetList<Infos.DataSourceSetting>(settings)).SettingValue);
        }

        /// <summary>
        /// Builds the designer form of the query written by hand in the theory: customername and
        /// amount, customers joined to orders on customerid with the given join type. Group 1 holds
        /// paid equal to false or amount equal to 30.25, and group 2 holds region equal to the
        /// given region. Property metadata is looked up in DataListTestData.Properties under
        /// "table.column" keys.
        /// </summary>
        private static Requests.Query DesignerQuery(string region, int joinTypeId)
        {
            var p = DataListTestData.Properties;
            // A selected column needs only the property's id, table and name.
            Func<string, Infos.DataListColumn> column = name => new Infos.DataListColumn { DocPropertyId = p[name].DocPropertyId, DocTypeTableName = p[name].PropTableName, DocPropertyName = p[name].DocPropertyName };
            // The "or" condition type joins the conditions within a group, and each group's "and"
            // joins it to the other groups.
            Func<string, string, Infos.DataListCondition> condition = (name, value) => new Infos.DataListCondition { DocPropertyId = p[name].DocPropertyId, ConditionType = "or", RelationalOperatorType = "equal", ConditionValue = value };
            // The customers side of the join is left and the orders side is right, both on
            // customerid.
            var left = p[DataListTestData.Customers + ".customerid"];
            var right = p[DataListTestData.Orders + ".customerid"];
            return new Requests.Query
            {
                DocProperties = new List<Infos.DataListColumn> { column(DataListTestData.Customers + ".customername"), column(DataListTestData.Orders + ".amount") },
                DocTables = new List<Infos.DataListTable>
                {
                    // BuildQuery names each column by its table, so an alias (written "as") can only be the table's own name in PostgreSQL.
                    new Infos.DataListTable { DocTypeId = left.DocTypeId, DocTypeTableName = DataListTestData.Customers, AliasName = DataListTestData.Customers },
                    new Infos.DataListTable { DocTypeId = right.DocTypeId, DocTypeTableName = DataListTestData.Orders }
                },
                DataListJoins = new List<Infos.DataListJoin>
                {
                    new Infos.DataListJoin { JoinTypeId = joinTypeId, LeftDocPropertyId = left.DocPropertyId, RightDocPropertyId = right.DocPropertyId, LeftDocTableName = left.PropTableName,
                        LeftDocPropertyName = left.DocPropertyName, RightDocTableName = right.PropTableName, RightDocPropertyName = right.DocPropertyName }
                },
                ConditionGroups = new List<Infos.DataListConditionGroup>
                {
                    new Infos.DataListConditionGroup { GroupId = 1, LogicalOperatorType = "and", Conditions = new List<Infos.DataListCondition>
                    {
                        condition(DataListTestData.Orders + ".paid", "false"), condition(DataListTestData.Orders + ".amount", "30.25")
                    } },
                    new Infos.DataListConditionGroup { GroupId = 2, LogicalOperatorType = "and", Conditions = new List<Infos.DataListCondition> { condition(DataListTestData.Customers + ".region", region) } }
                }
            };
        }

        [Theory]
        [InlineData(1)]
        [InlineData(0)]
        public void A_designer_query_returns_the_rows_of_the_same_sql_written_by_hand_and_is_rebuilt_when_read(int joinTypeId)
        {
            var region = DataListTestData.AddRegion();
            // A second region adds rows that the region condition must leave out.
            DataListTestData.AddRegion();
            // The hand-written query binds the region to @p0 and is expected to return 2 rows.
            var expected = DataListTestData.Rows("select c.customername, o.amount from ellanotest_dlcustomers c join ellanotest_dlorders o on o.customerid = c.customerid where (not o.paid or o.amount = 30.25) and c.region = @p0", region);

            // Both join type ids, 1 and 0, must yield the hand-written query's rows.
            var built = _manager.BuildQuery(_request, DesignerQuery(region, joinTypeId));
            Assert.True(built.Status == ResponseStatus.Success, built.Message);
            // Only the SQL BuildQuery writes is run: GetData is no public method, so no data API takes query text.
            Assert.Null(_manager.GetType().GetMethod("GetData"));
            // QueryData holds a "columns" list of names and a "rows" list of string arrays.
            var data = (IDictionary<string, object>)built.Result.QueryData;
            Assert.Equal(new[] { "customername", "amount" }, (List<string>)data["columns"]);
            Assert.Equal(expected, DataListTestData.Rows((List<string[]>)data["rows"]));
            // Confirms the compared rows are not an empty set.
            Assert.Equal(2, expected.Count);

            // QueryTypeId 1 saves a designer list: the built SQL goes with the same design as
            // QueryRequest.
            var saved = _manager.SaveDataList(_request, new Requests.DataList
            {
                DataListName = "ellanotest designer " + region, QueryTypeId = 1, DataListTypeId = 1, QueryString = built.Result.QueryString, QueryRequest = DesignerQuery(region, joinTypeId)
            });
            Assert.True(saved.Status == ResponseStatus.Success, saved.Message);
            Assert.Equal(built.Result.QueryString, _manager.GetDataListById(Select(), saved.Result.DataListId).Result.QueryString);
            // Export and import back into the same store; the list read by its original id must
            // still hold the built SQL.
            var imported = _manager.ImportDataList(_request, _manager.ExportDataList(Select(), saved.Result.DataListId));
            Assert.True(imported.Status == ResponseStatus.Success, imported.Message);
            Assert.Equal(built.Result.QueryString, _manager.GetDataListById(Select(), saved.Result.DataListId).Result.QueryString);
        }

        [Theory]
        [InlineData("o.orderid, sum(o.amount) as total", "total", " sum(o.amount) as total")]
        [InlineData("o.orderid, o.amount", "amount", " o.amount")]
        [InlineData("orderid, amount", "orderid", "orderid")]
        [InlineData("orderid, amount", "note", "")]
        public void A_result_column_is_found_by_alias_table_column_or_name(string columnString, string resultColumn, string expected)
        {
            // Per the inline data, "total" finds the aliased sum and "amount" finds the
            // table-qualified column, each with its leading space. A plain "orderid" is returned
            // as is, and "note", absent from the string, gives an empty string.
            Assert.Equal(expected, _manager.GetColumnName(columnString, resultColumn));
        }

        [Fact]
        public void Parse_keeps_a_function_call_with_commas_as_one_column()
        {
            // Commas inside parentheses do not split, even nested; each later piece keeps its
            // leading space.
            Assert.Equal(new[] { "coalesce(a, b)", " c", " concat(d, coalesce(e, f)) as g" }, _manager.Parse("coalesce(a, b), c, concat(d, coalesce(e, f)) as g"));
        }
    }
}
