using System;
using System.Collections.Generic;
using System.Data;
using Ellano.Data;
using Ellano.Data.Sql;
using Ellano.Platform.Data;
using Ellano.Platform.Data.Enums;

namespace Ellano.Platform.Managers
{
    /// <summary>
    /// Base of the platform's managers: reads through the repository, raw SQL reads, error codes
    /// and the permission of the request's identity.
    /// </summary>
    public class BaseManager
    {
        public BaseManager()
        {
        }

        protected static IRepository _repository
        {
            get { throw new NotImplementedException(); }
        }

        protected static IRepository _nsRepository
        {
            get { throw new NotImplementedException(); }
        }

        protected static IDbContext _nsdbContext
        {
            get { throw new NotImplementedException(); }
        }

        protected SelectResponse<T> GetSingle<T>(SelectRequest request)
        {
            throw new NotImplementedException();
        }

        protected SelectResponse<List<T>> GetList<T>(SelectRequest request)
        {
            throw new NotImplementedException();
        }

        protected DataTable GetDataTable(SelectRequest request, Select select)
        {
            throw new NotImplementedException();
        }

        protected DataTable GetDataTable(SelectRequest request, string sql, List<Parameter> parameters)
        {
            throw new NotImplementedException();
        }

        protected string GetErrorCode(string typeName, string methodName, string message)
        {
            throw new NotImplementedException();
        }

        protected string _GetSerializedData(object data)
        {
            throw new NotImplementedException();
        }

        public PermissionLevel CheckPermission(SelectRequest request)
        {
            throw new NotImplementedException();
        }
    }
}
