using System.Collections.Generic;
using Ellano.Data.ORM;
using Ellano.Platform.Data;

namespace Ellano.Data
{
    /// <summary>
    /// Reads and writes entities. Get/GetList fill an entity or info from its table; Save inserts
    /// or updates; Delete removes by key.
    /// </summary>
    public interface IRepository
    {
        T Get<T>(SelectRequest request, long id);
        T Get<T>(SelectRequest request, string id);
        List<T> GetList<T>(SelectRequest request);
        ListData GetList(SelectRequest request, GetOptions options);
        ActionResponse<T> Save<T>(ActionRequest request, T entity);
        ActionResponse Delete<T>(ActionRequest request, long id);
        ActionResponse Delete<T>(ActionRequest request, string id);
        ActionResponse Delete(ActionRequest request, EntityOptions options);
        ActionResponse ExecuteProcedure(ActionRequest request, string procedureName, List<Parameter> parameters);
    }
}
