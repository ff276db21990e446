/*
 * Concrete manager that lets tests use BaseManager behaviour such as permission checks.
 */
using Ellano.Platform.Managers;

namespace UnitTests.Core
{
    public class BaseUnitTestManager : BaseManager
    {
        public BaseUnitTestManager()
        {

        }

    }
}
