namespace Ellano.Platform.Common.Infos
{
    /// <summary>
    /// Marks an info read from the common store.
    /// </summary>
    public interface ICommonBaseInfo
    {
    }
}
