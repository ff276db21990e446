using System;
using System.Collections.Generic;
using Ellano.Data;
using Ellano.Data.ORM;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// The platform's repository: reads and writes entities and infos in the table their
    /// [TableName] names, in the database of the request's tenant.
    /// </summary>
    public class Repository : IRepository
    {
        public T Get<T>(SelectRequest request, long id) { throw new NotImplementedException(); }

        public T Get<T>(SelectRequest request, string id) { throw new NotImplementedException(); }

        public List<T> GetList<T>(SelectRequest request) { throw new NotImplementedException(); }

        public ListData GetList(SelectRequest request, GetOptions options) { throw new NotImplementedException(); }

        public ActionResponse<T> Save<T>(ActionRequest request, T entity) { throw new NotImplementedException(); }

        public ActionResponse Delete<T>(ActionRequest request, long id) { throw new NotImplementedException(); }

        public ActionResponse Delete<T>(ActionRequest request, string id) { throw new NotImplementedException(); }

        public ActionResponse Delete(ActionRequest request, EntityOptions options) { throw new NotImplementedException(); }

        public ActionResponse ExecuteProcedure(ActionRequest request, string procedureName, List<Parameter> parameters) { throw new NotImplementedException(); }
    }
}
