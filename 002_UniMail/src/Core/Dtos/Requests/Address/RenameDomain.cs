/*
 * Carries an old and a new domain name for a rename request.
 */
namespace UniMail.Core.Dtos.Requests.Address
{
    public class RenameDomain
    {
        public string oldDomain { get; set; }
        public string newDomain { get; set; }
    }
}
