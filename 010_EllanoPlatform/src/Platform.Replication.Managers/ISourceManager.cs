using Ellano.Platform.Data;
using Ellano.Platform.Replication.Infos;

namespace Ellano.Platform.Replication.Managers
{
    /// <summary>
    /// The sources (outside systems) that send data.
    /// </summary>
    public interface ISourceManager
    {
        SelectResponse<Source> GetSource(SelectRequest request, string sourceName);
    }
}
