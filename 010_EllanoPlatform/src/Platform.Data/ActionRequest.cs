using Ellano.Data;
using Ellano.Security.Principal;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// A write or action: who asks and the transaction it runs in.
    /// </summary>
    public class ActionRequest
    {
        public AppIdentity Identity { get; set; }

        public DataTransaction Transaction { get; private set; }

        /// <summary>
        /// The write goes to the common store (database "0") instead of the tenant's.
        /// </summary>
        public bool IsCommonRequest { get; set; }

        public bool DisableEventLog { get; set; }

        public string DatabaseId
        {
            get { return DataTransaction.DatabaseIdOf(IsCommonRequest, Identity); }
        }

        public ConnectionInfo GetConnectionInfo()
        {
            return new ConnectionInfo { DatabaseId = DatabaseId, Transaction = Transaction };
        }

        /// <summary>
        /// Opens a transaction unless one is already open on this request; StartedLocal tells the
        /// caller whether it opened it (and so must commit it). Disposing the returned object
        /// rolls back a transaction it started and nobody committed.
        /// </summary>
        public RequestTransaction BeginTransaction()
        {
            if (Transaction != null && Transaction.IsOpen)
            {
                return new RequestTransaction(this, false);
            }
            Transaction = new DataTransaction();
            return new RequestTransaction(this, true);
        }

        /// <summary>
        /// Commits the open transaction. With endTransaction false the work so far is committed and
        /// the request goes on in a new transaction.
        /// </summary>
        public void CommitTransaction(bool endTransaction = true)
        {
            if (Transaction == null)
            {
                return;
            }
            Transaction.Commit(endTransaction);
        }

        public void RollbackTransaction()
        {
            if (Transaction == null)
            {
                return;
            }
            Transaction.Rollback();
        }

        public static ActionRequest FromRequest(SelectRequest request)
        {
            return new ActionRequest { Identity = request.Identity, Transaction = request.Transaction, IsCommonRequest = request.IsCommonRequest };
        }
    }
}
