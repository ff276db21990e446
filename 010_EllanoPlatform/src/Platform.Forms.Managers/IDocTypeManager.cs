using Ellano.Platform.Data;
using Ellano.Platform.Forms.Infos;

namespace Ellano.Platform.Forms.Managers
{
    /// <summary>
    /// Document types and their properties (the tables and columns behind forms).
    /// </summary>
    public interface IDocTypeManager
    {
        SelectResponse<DocProperty> GetProperty(SelectRequest request, long docPropertyId);
        SelectResponse<DocProperty> GetDocPropertybyId(SelectRequest request, long docPropertyId);
    }
}
