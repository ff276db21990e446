using Ellano.Platform.Data;
using Ellano.Platform.Keys;

namespace Ellano.Platform.Forms.Providers
{
    /// <summary>
    /// An action that runs when a document property (e.g. a workflow stage) changes.
    /// </summary>
    public interface IDocPropertyActionProvider
    {
        string ControllerClass { get; }
        string FormActionName { get; }
        string Description { get; }
        int ActionType { get; }
        UniqueKey UniqueId { get; }
        ActionResponse OnChanged(ActionRequest request, string versionGuid, long oldId, long newId);
        ActionResponse OnChanging(ActionRequest request, string versionGuid, long oldId, long newId);
    }
}
