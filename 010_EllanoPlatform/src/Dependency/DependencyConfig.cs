using System.Linq;
using Ellano.Core.Helpers;
using Ellano.Data;
using Ellano.Platform.Managers;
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

        /// <summary>
        /// Registers the platform's data access and every manager class of the platform's
        /// assemblies (a class with an Ellano interface named I*Manager, or one deriving from
        /// IManager) under those interfaces.
        /// </summary>
        public static void Register()
        {
            lock (_container)
            {
                _container.RegisterType<IReflectionHelper, ReflectionHelper>();
                _container.RegisterType<IRepository, Ellano.Platform.Data.Repository>();
                _container.RegisterType<IRepository, NsDbRepository>("NsDbRepository");
                _container.RegisterType<IDbContext, DbContext>();
                foreach (var type in new ReflectionHelper().FindClassesOfType<object>(true).Where(t => !t.ContainsGenericParameters && t.Namespace != null && t.Namespace.StartsWith("Ellano")))
                {
                    foreach (var contract in type.GetInterfaces().Where(i => i != typeof(IManager) && i.Namespace != null && i.Namespace.StartsWith("Ellano.")
                        && ((i.Name.StartsWith("I") && i.Name.EndsWith("Manager")) || typeof(IManager).IsAssignableFrom(i))))
                    {
                        _container.RegisterType(contract, type);
                    }
                }
            }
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
