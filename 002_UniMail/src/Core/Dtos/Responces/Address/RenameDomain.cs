/*
 * Domain rename result counting modified addresses, users, DKIM entries and aliases, or an error
 * and code.
 */
namespace UniMail.Core.Dtos.Responces.Address
{
    public class RenameDomain
    {
        public bool success { get; set; }
        public int modifiedAddresses { get; set; }
        public int modifiedUsers { get; set; }
        public int modifiedDkim { get; set; }
        public int modifiedAliases { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }
}
