/*
 * Tests platform modules beyond data sources against data that ModulesTestData prepares:
 * SaveDynForm inserting and updating rows of a form's table, reading a stage and connected
 * tenants, and CompareJson renaming fields by alias. Every call runs as the admin identity taken
 * once per test instance. Requests with IsCommonRequest set go to the common store; the others go
 * to the tenant store.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Apps.Infos;
using Ellano.Platform.Apps.Managers;
using Ellano.Platform.Common.Infos;
using Ellano.Platform.Common.Managers;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Managers;
using Ellano.Platform.Replication.Managers;
using Ellano.Security.Principal;
using Tests.EllanoPlatform;
using UnitTests.Core;
using Xunit;

namespace Tests
{
    public class EllanoPlatformModulesTests : BaseUnitTest
    {
        private readonly AppIdentity _identity;

        public EllanoPlatformModulesTests()
        {
            ModulesTestData.Ensure();
            _identity = GetAdminIdentity(null);
        }

        private ActionRequest Action()
        {
            // Each call gets a new request, so no filter or state set by one call reaches the
            // next.
            return new ActionRequest { Identity = _identity };
        }

        [Fact]
        public void SaveDynForm_inserts_or_updates_a_row_of_the_form_table_and_answers_a_missing_form()
        {
            var forms = DependencyConfig.Resolve<IFormManager>();
            var form = ModulesTestData.SaveForm(Action());
            // As the data sources part passes them: values read from JSON.
            var values = System.Text.Json.JsonSerializer.Deserialize<ExpandoObject>("{\"RecordId\":0,\"title\":\"first\",\"amount\":7,\"duedate\":\"2026-01-02T00:00:00\",\"notacolumn\":1}");

            var inserted = forms.SaveDynForm(Action(), form.FormId, values);
            // The update names the row by a lowercase recordid taken from the insert result and
            // passes only amount; title and due date are kept from the insert.
            dynamic change = new ExpandoObject();
            change.recordid = inserted.Result;
            change.amount = 8;
            var updated = forms.SaveDynForm(Action(), form.FormId, change);
            // Form id -1 matches no form and answers Error.
            var missing = forms.SaveDynForm(Action(), -1, change);
            // The insert's result is the new row's id, cast to long for the lookup.
            var row = DependencyConfig.Resolve<IRepository>().Get<TestFormRecord>(SelectRequest.FromRequest(Action()), (long)inserted.Result);

            Assert.Equal(ResponseStatus.Success, inserted.Status);
            Assert.Equal(ResponseStatus.Success, updated.Status);
            Assert.Equal(("first", 8, new DateTime(2026, 1, 2)), (row.Title, row.Amount, row.DueDate.Value));
            Assert.Equal(ResponseStatus.Error, missing.Status);
        }

        [Fact]
        public void A_stage_and_the_connected_tenants_of_the_common_store_are_read_back()
        {
            var repository = DependencyConfig.Resolve<IRepository>();
            // The stage is saved to the tenant store, and the tenants below go to the common
            // store.
            var stage = repository.Save(Action(), new Stage { StageStatusId = 3 }).Result;
            var common = new ActionRequest { Identity = _identity, IsCommonRequest = true };
            // Two tenants have connection type 3 and one has type 2; the Guid suffix keeps every
            // connection string new on each run.
            var tenants = new[] { (3, "a"), (3, "b"), (2, "c") }.Select(t => repository.Save(common, new ConnectedTenant { ConnectionTypeId = t.Item1, NsdbConstr = t.Item2 + Guid.NewGuid() }).Result).ToList();
            // A filter an earlier lookup left on the request is not the stage lookup's.
            var request = SelectRequest.FromRequest(Action());
            request.Filter(Exp.Eq("VersionGuid", Guid.NewGuid().ToString()));
            var tenantRequest = SelectRequest.FromRequest(Action());
            // The id filter keeps the first and third tenants; with connection type 3 required,
            // only the first may come back.
            tenantRequest.Filter(Exp.In(ConnectedTenant.Property.ConnectedTenantId.ToString(), new[] { tenants[0].ConnectedTenantId, tenants[2].ConnectedTenantId }));

            // GetStage must find the stage even though the request carries the unrelated
            // VersionGuid filter.
            var read = DependencyConfig.Resolve<IStageManager>().GetStage(request, stage.StageId);
            var connected = DependencyConfig.Resolve<ICommonManager>().GetConnectedTenants(tenantRequest, 3);

            Assert.Equal(3, read.Result.StageStatusId);
            Assert.Equal(new[] { tenants[0].NsdbConstr }, connected.Result.Select(t => t.NsdbConstr));
        }

        [Fact]
        public void CompareJson_puts_each_value_under_the_field_of_its_alias()
        {
            dynamic data = new ExpandoObject();
            data.id = 5;
            data.title = "x";
            var aliases = new Dictionary<string, object> { { "RecordId", "id" } };

            // The same map is passed as both alias arguments; "id" is renamed to its key RecordId
            // and title, having no alias, keeps its name.
            var mapped = DependencyConfig.Resolve<IProviderManager>().CompareJson(data, aliases, aliases);

            // The JSON lists RecordId before title, with 5 as a number and "x" as a string.
            Assert.Equal("{\"RecordId\":5,\"title\":\"x\"}", mapped.Result);
        }
    }
}
