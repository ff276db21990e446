using System;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// Handle returned by ActionRequest.BeginTransaction.
    /// </summary>
    public class RequestTransaction : IDisposable
    {
        private readonly ActionRequest _request;

        public RequestTransaction(ActionRequest request, bool startedLocal)
        {
            _request = request;
            StartedLocal = startedLocal;
        }

        /// <summary>
        /// True when this BeginTransaction opened the transaction (an outer one did not exist).
        /// </summary>
        public bool StartedLocal { get; private set; }

        public void CommitIfStartedLocal()
        {
            if (StartedLocal)
            {
                _request.CommitTransaction();
            }
        }

        public void Dispose()
        {
            if (StartedLocal && _request.Transaction != null && _request.Transaction.IsOpen)
            {
                _request.RollbackTransaction();
            }
        }
    }
}
