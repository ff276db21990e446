/*
 * Drives the query-executer action provider the way the platform would. Each test stores a
 * procedure with a script, adds a stage and fires the stage change, then checks which databases
 * the script ran on. The script is tagged with a fresh GUID, so Ran finds only this test's run.
 * Change asserts Success even when nothing runs, so the tests tell the cases apart only through
 * Ran and Errors.
 */
using System;
using System.Linq;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Providers;
using Ellano.QueryExecuter;
using Ellano.Security.Principal;
using Tests.EllanoPlatform;
using Tests.EllanoQueryExecuter;
using UnitTests.Core;
using Xunit;

namespace Tests
{
    public class EllanoQueryExecuterTests : BaseUnitTest
    {
        private const string ControllerClass = "Ellano.QueryExecuter.ActionProviders.TenantProcedureExcution";
        private readonly AppIdentity _identity;

        public EllanoQueryExecuterTests()
        {
            EllanoTestData.Ensure();
            _identity = GetAdminIdentity(null);
        }

        /// <summary>
        /// What the platform does as the provider's host: it finds the action provider by its ControllerClass
        /// among the module's classes.
        /// </summary>
        private static IDocPropertyActionProvider Provider()
        {
            // Every non-abstract provider type in the module is created, non-public constructors
            // included. Single throws unless exactly one of them has this ControllerClass.
            return typeof(Actions).Assembly.GetTypes()
                .Where(t => typeof(IDocPropertyActionProvider).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (IDocPropertyActionProvider)Activator.CreateInstance(t, true))
                .Single(p => p.ControllerClass == ControllerClass);
        }

        /// <summary>
        /// Stores the script, then changes a document's stage as the platform does: OnChanged with the new stage.
        /// </summary>
        private long Change(int executionType, string childTenantIds, string script, int stageStatusId, bool changing = false)
        {
            // The procedure and the stage are written before the provider is called, because it
            // finds them by VersionGuid and stage id.
            var procedure = QueryExecuterTestData.AddProcedure(executionType, childTenantIds, script);
            var stageId = QueryExecuterTestData.AddStage(stageStatusId);
            var request = new ActionRequest { Identity = _identity };
            var provider = Provider();
            var response = changing
                ? provider.OnChanging(request, procedure.VersionGuid, 0, stageId)
                : provider.OnChanged(request, procedure.VersionGuid, 0, stageId);
            Assert.Equal(ResponseStatus.Success, response.Status);
            // Errors looks up a procedure's saved failures by its ProcedureAppId.
            return procedure.ProcedureAppId;
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(3, true)]
        public void Another_stage_status_or_OnChanging_runs_nothing(int stageStatusId, bool changing)
        {
            var tag = Guid.NewGuid().ToString();

            // Stage status 2 through OnChanged and status 3 through OnChanging both leave
            // common_410 untouched. Only status 3 through OnChanged runs the script, as the next
            // test shows.
            Change(2, "", QueryExecuterTestData.Script(tag), stageStatusId, changing);

            Assert.False(QueryExecuterTestData.Ran("common_410", tag));
        }

        [Fact]
        public void A_common_script_runs_on_every_common_database()
        {
            var tag = Guid.NewGuid().ToString();

            // Execution type 2 with no tenant ids runs the script on common_410 and not on
            // tenant_410.
            Change(2, "", QueryExecuterTestData.Script(tag), 3);

            Assert.True(QueryExecuterTestData.Ran("common_410", tag));
            Assert.False(QueryExecuterTestData.Ran("tenant_410", tag));
        }

        [Fact]
        public void A_tenant_script_runs_on_the_one_chosen_connected_tenant()
        {
            var tag = Guid.NewGuid().ToString();
            // A connected tenant on common_410 is added but not chosen, so its absence from the
            // run shows that the chosen id list is honoured.
            QueryExecuterTestData.AddConnectedTenant("common_410");
            var chosen = QueryExecuterTestData.AddConnectedTenant("tenant_410");

            Change(3, chosen.ToString(), QueryExecuterTestData.Script(tag), 3);

            Assert.True(QueryExecuterTestData.Ran("tenant_410", tag));
            Assert.False(QueryExecuterTestData.Ran("common_410", tag));
        }

        [Fact]
        public void A_script_that_fails_on_one_database_still_runs_on_the_others_and_the_failure_is_saved_through_the_form()
        {
            // The error form must exist before the run, because failures are saved through it.
            QueryExecuterTestData.EnsureErrorForm();
            var tag = Guid.NewGuid().ToString();
            var failing = QueryExecuterTestData.AddConnectedTenant("common_410");
            var other = QueryExecuterTestData.AddConnectedTenant("tenant_410");

            // Ids are joined with "|". Script(tag, "common_410") makes the script fail on
            // common_410, yet tenant_410 still runs, and one error line is saved as database, code
            // and message.
            var procedureAppId = Change(3, failing + "|" + other, QueryExecuterTestData.Script(tag, "common_410"), 3);

            Assert.True(QueryExecuterTestData.Ran("tenant_410", tag));
            Assert.Equal("common_410: P0001: script failed on common_410", QueryExecuterTestData.Errors(procedureAppId));
        }
    }
}
