using System.Collections.Generic;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Platform.DataSources.Managers;
using Tests.EllanoPlatform;
using UnitTests.Core;
using Xunit;

namespace Tests
{
    public class DataApiManagerTests : BaseUnitTest
    {
        private readonly IDataApiManager _manager;
        private readonly ActionRequest _request;

        public DataApiManagerTests()
        {
            EllanoTestData.Ensure();
            _request = new ActionRequest { Identity = GetAdminIdentity(null) };
            _manager = DependencyConfig.Resolve<IDataApiManager>();
        }

        private SelectRequest Select()
        {
            return SelectRequest.FromRequest(_request);
        }

        [Fact]
        public void Refresh_registers_the_attributed_methods_of_every_manager()
        {
            var response = _manager.RefreshDataApis(_request);
            Assert.True(response.Status == ResponseStatus.Success, response.Message);
            var api = _manager.GetDataApi(Select(), "ellano_platform_dataapis_getdataapi").Result;
            Assert.Equal("GetDataApi", api.MethodFullName);
        }
    }
}
