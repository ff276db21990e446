using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Tests.EllanoPlatform;
using UnitTests.Core;

namespace Tests.DataApiManager
{
    /// <summary>
    /// Base of the data-source tests (006): the manager as the program resolves it, tenant 1's admin
    /// request (the platform's test rows are written before the identity is read) and select requests made from it.
    /// </summary>
    public abstract class DataSourcesTest<TManager> : BaseUnitTest
    {
        protected readonly TManager _manager;
        protected readonly ActionRequest _request;

        protected DataSourcesTest()
        {
            EllanoTestData.Ensure();
            _request = new ActionRequest { Identity = GetAdminIdentity(null) };
            _manager = DependencyConfig.Resolve<TManager>();
        }

        protected SelectRequest Select(Exp filter = null)
        {
            var request = SelectRequest.FromRequest(_request);
            request.Filter(filter);
            return request;
        }
    }
}
