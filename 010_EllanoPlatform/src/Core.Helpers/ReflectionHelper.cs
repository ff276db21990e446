/*
 * Finds classes by base type or interface across the platform's assemblies. GetAssemblies first
 * loads each Ellano*.dll in the base directory that is not yet loaded, then returns every
 * non-dynamic assembly in the domain. GetTypes keeps what loads from an assembly that partly
 * fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ellano.Core.Helpers
{
    /// <summary>
    /// Looks through the platform's assemblies: the Ellano*.dll beside the program and every
    /// loaded assembly.
    /// </summary>
    public class ReflectionHelper : IReflectionHelper
    {
        public IEnumerable<Type> FindClassesOfType<T>(bool onlyConcreteClasses)
        {
            return FindClassesOfType(typeof(T), onlyConcreteClasses);
        }

        public IEnumerable<Type> FindClassesOfType(Type type, bool onlyConcreteClasses)
        {
            // IsAssignableFrom is true for the type itself, so a concrete T appears in its own
            // result. IsClass drops interfaces and structs, and ToList runs the scan once per
            // call.
            return GetAssemblies().SelectMany(GetTypes)
                .Where(t => t.IsClass && type.IsAssignableFrom(t) && (!onlyConcreteClasses || !t.IsAbstract))
                .ToList();
        }

        private static IEnumerable<Assembly> GetAssemblies()
        {
            foreach (var path in Directory.GetFiles(AppContext.BaseDirectory, "Ellano*.dll"))
            {
                var name = AssemblyName.GetAssemblyName(path);
                // Comparing assembly names keeps an assembly that is already loaded from being
                // loaded again.
                if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => AssemblyName.ReferenceMatchesDefinition(a.GetName(), name)))
                {
                    Assembly.Load(name);
                }
            }
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic);
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load are null in e.Types and are dropped.
                return e.Types.Where(t => t != null);
            }
        }
    }
}
