using Ellano.Data;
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
            EllanoTestData.Ensure();
        }

        [Fact]
        public void Initialize_sets_up_the_container_and_both_databases()
        {
            GetIdentity(null);

            Assert.IsType<NsDbRepository>(DependencyConfig.Resolve<IRepository>("NsDbRepository"));
            Assert.IsType<Repository>(DependencyConfig.Resolve<IRepository>());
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
            Assert.Equal(name == null ? 0 : 1, identity?.TenantId ?? 0);
        }

        [Fact]
        public void CheckPermission_gives_the_level_of_the_request_user()
        {
            var admin = CheckPermission(new ActionRequest { Identity = GetAdminIdentity(null) });
            var unknown = CheckPermission(new ActionRequest { Identity = new AppIdentity("nobody", 1) { UserId = -1 } });
            var none = CheckPermission(new ActionRequest());

            Assert.Equal(PermissionLevel.Admin, admin);
            Assert.Equal(PermissionLevel.None, unknown);
            Assert.Equal(PermissionLevel.None, none);
        }
    }
}
