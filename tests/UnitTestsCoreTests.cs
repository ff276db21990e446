/*
 * Checks the shared test base's helpers against the module test data: that setup registers the
 * repositories and both database connections, that the admin identity comes from the tenant 1
 * session, that permission levels follow the request user, and that Set stores a row found through
 * the saved form. The constructor prepares the module data before each test, because xUnit builds
 * a new instance per test method.
 */
using System;
using System.Dynamic;
using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Platform.Data.Enums;
using Ellano.Security.Principal;
using Tests.EllanoPlatform;
using UnitTests.Core;
using Xunit;

namespace Tests
{
    public class UnitTestsCoreTests : BaseUnitTest
    {
        public UnitTestsCoreTests()
        {
            ModulesTestData.Ensure();
        }

        [Fact]
        public void Initialize_sets_up_the_container_and_both_databases()
        {
            // The call is made only for its side effect; the assertions below expect the container
            // and database registry to be ready once it returns.
            GetIdentity(null);

            // The named registration and the default one resolve to different repository types.
            Assert.IsType<NsDbRepository>(DependencyConfig.Resolve<IRepository>("NsDbRepository"));
            Assert.IsType<Repository>(DependencyConfig.Resolve<IRepository>());
            // Registry key "0" is the common database and key "1" the tenant one.
            Assert.Contains("common_410", DbRegistry.GetConnectionString("0"));
            Assert.Contains("tenant_410", DbRegistry.GetConnectionString("1"));
        }

        [Theory]
        [InlineData(null, "admin")]
        [InlineData("no-such-session", null)]
        public void GetAdminIdentity_reads_the_session_of_tenant_1(string sessionId, string name)
        {
            var identity = GetAdminIdentity(sessionId);

            Assert.Equal(name, identity?.Name);
            // Trace: a null session gives the admin with tenant 1, so 1; an unknown session gives
            // a null identity, and ?? turns the missing tenant into 0.
            Assert.Equal(name == null ? 0 : 1, identity?.TenantId ?? 0);
        }

        [Fact]
        public void CheckPermission_gives_the_level_of_the_request_user()
        {
            var admin = CheckPermission(new ActionRequest { Identity = GetAdminIdentity(null) });
            // A user id that matches no user gets None, not an exception.
            var unknown = CheckPermission(new ActionRequest { Identity = new AppIdentity("nobody", 1) { UserId = -1 } });
            var none = CheckPermission(new ActionRequest());

            Assert.Equal(PermissionLevel.Admin, admin);
            Assert.Equal(PermissionLevel.None, unknown);
            Assert.Equal(PermissionLevel.None, none);
        }

        [Fact]
        public void Set_saves_the_values_as_a_row_through_the_form_of_the_unique_id()
        {
            var request = new ActionRequest { Identity = GetAdminIdentity(null) };
            var form = ModulesTestData.SaveForm(request);
            dynamic values = new ExpandoObject();
            // A fresh Guid title means the filter matches only this run's row, so Assert.Single
            // still holds when earlier runs left rows behind.
            values.title = Guid.NewGuid().ToString();
            values.amount = 4;

            var response = Set(request, form.FormUniqueId, values);
            var select = SelectRequest.FromRequest(request);
            // The cast keeps the Exp.Eq call statically bound, since a dynamic argument would
            // defer overload resolution to run time.
            select.Filter(Exp.Eq("Title", (string)values.title));
            var row = DependencyConfig.Resolve<IRepository>().GetList<TestFormRecord>(select);

            Assert.Equal(ResponseStatus.Success, response.Status);
            Assert.Equal(4, Assert.Single(row).Amount);
        }
    }
}
