using Unity;

namespace Ellano.Dependency
{
    /// <summary>
    /// Holds the process-wide container of the platform.
    /// </summary>
    public static class DependencyConfig
    {
        private static readonly IUnityContainer _container = new UnityContainer();

        public static IUnityContainer GetContainer()
        {
            return _container;
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        public static T Resolve<T>(string name)
        {
            return _container.Resolve<T>(name);
        }
    }
}
