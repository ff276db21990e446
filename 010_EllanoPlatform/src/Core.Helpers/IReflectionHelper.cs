using System;
using System.Collections.Generic;

namespace Ellano.Core.Helpers
{
    /// <summary>
    /// Finds the classes of the platform's assemblies that are of a type.
    /// </summary>
    public interface IReflectionHelper
    {
        IEnumerable<Type> FindClassesOfType<T>(bool onlyConcreteClasses);
        IEnumerable<Type> FindClassesOfType(Type type, bool onlyConcreteClasses);
    }
}
