/*
 * Defines a base request that carries an Identity, and a select request whose constructor and
 * static Build factory both set that Identity.
 */
using UniMail.Security;

namespace UniMail.Data
{
    public abstract class Request
    {
        public Identity Identity { get; set; }
    }

    public class SelectRequest : Request
    { 
        public SelectRequest(Identity identity)
        {
            Identity = identity;
        }

        public static SelectRequest Build(Identity identity) { return new SelectRequest(identity); }
    }
}
