/*
 * Reads one document-type property by its DocPropertyId through BaseManager's GetSingle.
 * GetDocPropertybyId forwards to GetProperty, so both give the same result for the same id.
 */
using Ellano.Data.Expressions;
using Ellano.Platform.Data;
using Ellano.Platform.Forms.Infos;
using Ellano.Platform.Managers;

namespace Ellano.Platform.Forms.Managers
{
    /// <summary>
    /// The properties of document types (table ellanoforms_docproperties).
    /// </summary>
    internal class DocTypeManager : BaseManager, IDocTypeManager
    {
        public SelectResponse<DocProperty> GetProperty(SelectRequest request, long docPropertyId)
        {
            request.Filter(Exp.Eq("DocPropertyId", docPropertyId));
            return GetSingle<DocProperty>(request);
        }

        public SelectResponse<DocProperty> GetDocPropertybyId(SelectRequest request, long docPropertyId)
        {
            return GetProperty(request, docPropertyId);
        }
    }
}
