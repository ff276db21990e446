/*
 * Carries an old and a new domain name, which Convert copies from the core DTO before returning
 * this instance.
 */
using System;

namespace UniMailProvider.Requests.Address
{
    public class RenameDomain
    {
        public string oldDomain { get; set; }
        public string newDomain { get; set; }

        public RenameDomain Convert(UniMail.Core.Dtos.Requests.Address.RenameDomain obj)
        {
            this.oldDomain = obj.oldDomain;
            this.newDomain = obj.newDomain;

            return this;
        }
    }
}
