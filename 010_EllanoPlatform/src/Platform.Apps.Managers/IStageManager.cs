/*
 * Declares a single lookup of a workflow stage by its numeric id.
 */
using Ellano.Platform.Apps.Infos;
using Ellano.Platform.Data;

namespace Ellano.Platform.Apps.Managers
{
    /// <summary>
    /// Workflow stages.
    /// </summary>
    public interface IStageManager
    {
        SelectResponse<Stage> GetStage(SelectRequest request, long stageId);
    }
}
