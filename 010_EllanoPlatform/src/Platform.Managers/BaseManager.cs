using System.Collections.Generic;
using System.Data;
using Ellano.Data;
using Ellano.Data.Sql;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Platform.Data.Enums;
using Ellano.Platform.Membership;
using Newtonsoft.Json;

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

        /// <summary>
        /// The repository of the relational tables.
        /// </summary>
        protected static IRepository _repository
        {
            get { return DependencyConfig.Resolve<IRepository>(); }
        }

        /// <summary>
        /// The repository of the document-style ("ns") tables.
        /// </summary>
        protected static IRepository _nsRepository
        {
            get { return DependencyConfig.Resolve<IRepository>("NsDbRepository"); }
        }

        protected static IDbContext _nsdbContext
        {
            get { return DependencyConfig.Resolve<IDbContext>(); }
        }

        /// <summary>
        /// The first row the request's filter matches; Result is null when none does.
        /// </summary>
        protected SelectResponse<T> GetSingle<T>(SelectRequest request)
        {
            var first = SelectRequest.FromRequest(request);
            first.Filter(request.Filter());
            first.SortBy(request.Sort);
            first.SetPaging(0, 1);
            var list = _repository.GetList<T>(first);
            return SelectResponse<T>.CreateSuccessResponse("", list.Count == 0 ? default(T) : list[0], list.Count);
        }

        /// <summary>
        /// The rows the request's filter matches, in its page; TotalRecords counts every match.
        /// </summary>
        protected SelectResponse<List<T>> GetList<T>(SelectRequest request)
        {
            var list = _repository.GetList<T>(request);
            var repository = _repository as Repository;
            var total = request.PageSize > 0 && repository != null ? repository.Count<T>(request) : list.Count;
            return SelectResponse<List<T>>.CreateSuccessResponse("", list, total);
        }

        /// <summary>
        /// Runs a select with the request's filter, sort and page.
        /// </summary>
        protected DataTable GetDataTable(SelectRequest request, Select select)
        {
            var parameters = new List<Parameter>();
            var sql = select.ToSql(request.Filter(), request.Sort, request.PageIndex, request.PageSize, parameters);
            return _nsdbContext.GetDataTable(request.GetConnectionInfo(), sql, parameters);
        }

        /// <summary>
        /// Runs SQL text whose values are the named parameters (@Name).
        /// </summary>
        protected DataTable GetDataTable(SelectRequest request, string sql, List<Parameter> parameters)
        {
            return _nsdbContext.GetDataTable(request.GetConnectionInfo(), sql, parameters);
        }

        /// <summary>
        /// The code of an error: where it happened (type and method).
        /// </summary>
        protected string GetErrorCode(string typeName, string methodName, string message)
        {
            return typeName + "." + methodName;
        }

        /// <summary>
        /// A result as text: text stays as it is, anything else becomes JSON.
        /// </summary>
        protected string _GetSerializedData(object data)
        {
            return data as string ?? JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// The permission level the platform's identities table gives the request's user; None
        /// without an identity or for an unknown user.
        /// </summary>
        public PermissionLevel CheckPermission(SelectRequest request)
        {
            return request.Identity == null ? PermissionLevel.None : IdentityRegistry.GetPermissionLevel(request.Identity.UserId);
        }
    }
}
