namespace Ellano.Platform.Managers
{
    /// <summary>
    /// Marks a platform manager: DependencyConfig.Register() registers the classes that implement
    /// it (or an Ellano I*Manager interface) under their interfaces.
    /// </summary>
    public interface IManager
    {
    }
}
