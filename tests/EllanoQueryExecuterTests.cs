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
            return typeof(Actions).Assembly.GetTypes()
                .Where(t => typeof(IDocPropertyActionProvider).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (IDocPropertyActionProvider)Activator.CreateInstance(t, true))
                .Single(p => p.ControllerClass == ControllerClass);
        }

        [Fact]
        public void The_provider_identifies_itself_to_the_platform()
        {
            var provider = Provider();

            Assert.Equal("TenantProcedureExcution", provider.FormActionName);
            Assert.Equal(provider.FormActionName, provider.Description);
            Assert.Equal(2, provider.ActionType);
            Assert.Equal("Ellano_Apps_QueryExecuter_QueryExecuter_ActionProvider_TenantProcedureExcution", provider.UniqueId.ToString());
        }

        [Fact]
        public void OnChanging_runs_nothing()
        {
            var tag = Guid.NewGuid().ToString();
            var procedure = QueryExecuterTestData.AddProcedure(2, "", QueryExecuterTestData.Script(tag));

            var response = Provider().OnChanging(new ActionRequest { Identity = _identity }, procedure.VersionGuid, 0, 0);

            Assert.Equal(ResponseStatus.Success, response.Status);
            Assert.False(QueryExecuterTestData.Ran("common_410", tag));
        }
    }
}
