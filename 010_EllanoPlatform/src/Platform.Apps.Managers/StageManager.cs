/*
 * Reads one workflow stage by putting a StageId equality condition on the request and taking the
 * single row through BaseManager's GetSingle.
 */
using Ellano.Data.Expressions;
using Ellano.Platform.Apps.Infos;
using Ellano.Platform.Data;
using Ellano.Platform.Managers;

namespace Ellano.Platform.Apps.Managers
{
    /// <summary>
    /// Workflow stages (table ellanoapps_stages).
    /// </summary>
    internal class StageManager : BaseManager, IStageManager
    {
        public SelectResponse<Stage> GetStage(SelectRequest request, long stageId)
        {
            request.Filter(Exp.Eq("StageId", stageId));
            return GetSingle<Stage>(request);
        }
    }
}
