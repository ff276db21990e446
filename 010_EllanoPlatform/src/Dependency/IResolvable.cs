namespace Ellano.Dependency
{
    /// <summary>
    /// Marks a class that the platform's container resolves.
    /// </summary>
    public interface IResolvable
    {
    }
}
