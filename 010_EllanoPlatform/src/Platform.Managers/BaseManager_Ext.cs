namespace Ellano.Platform.Managers
{
    /// <summary>
    /// Base of the action providers that work as managers.
    /// </summary>
    public class BaseManager_Ext : BaseManager
    {
    }
}
