using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Data.Sorting;
using Ellano.Security.Principal;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// A read: who asks (Identity, which picks the tenant's database), the filter, the sort, the
    /// page, and the transaction the read joins.
    /// </summary>
    public class SelectRequest
    {
        private Exp _filter;

        public SelectRequest()
        {
        }

        public SelectRequest(DataTransaction transaction)
        {
            Transaction = transaction;
        }

        public AppIdentity Identity { get; set; }

        public DataTransaction Transaction { get; private set; }

        /// <summary>
        /// The read goes to the common store (database "0") instead of the tenant's.
        /// </summary>
        public bool IsCommonRequest { get; set; }

        public SortList Sort { get; private set; }

        public int PageIndex { get; private set; }

        /// <summary>
        /// 0 means no paging.
        /// </summary>
        public int PageSize { get; private set; }

        public Exp Filter()
        {
            return _filter;
        }

        public void Filter(Exp exp)
        {
            _filter = exp;
        }

        public void SetPaging(int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
        }

        public void SortBy(SortList sort)
        {
            Sort = sort;
        }

        public string DatabaseId
        {
            get { return DataTransaction.DatabaseIdOf(IsCommonRequest, Identity); }
        }

        public ConnectionInfo GetConnectionInfo()
        {
            return new ConnectionInfo { DatabaseId = DatabaseId, Transaction = Transaction };
        }

        public static SelectRequest FromRequest(ActionRequest request)
        {
            return new SelectRequest(request.Transaction) { Identity = request.Identity, IsCommonRequest = request.IsCommonRequest };
        }

        public static SelectRequest FromRequest(SelectRequest request)
        {
            return new SelectRequest(request.Transaction) { Identity = request.Identity, IsCommonRequest = request.IsCommonRequest };
        }
    }
}
