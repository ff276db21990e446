/*
 * Finds one replication source by its SourceName. It puts an equality condition on the request and
 * reads the single row through BaseManager's GetSingle, so a name must match whole, not as a
 * pattern.
 */
using Ellano.Data.Expressions;
using Ellano.Platform.Data;
using Ellano.Platform.Managers;
using Ellano.Platform.Replication.Infos;

namespace Ellano.Platform.Replication.Managers
{
    /// <summary>
    /// The sources that send data (table ellanoreplication_sources).
    /// </summary>
    internal class SourceManager : BaseManager, ISourceManager
    {
        public SelectResponse<Source> GetSource(SelectRequest request, string sourceName)
        {
            request.Filter(Exp.Eq("SourceName", sourceName));
            return GetSingle<Source>(request);
        }
    }
}
