/*
 * Builds a forwarding-address update from the core DTO in the same steps as
 * ForwardAddress.Convert, with two differences: it has forwardedDisabled in place of
 * allowWildcard, and it has no else branch.
 */
using System;

namespace UniMailProvider.Requests.Address
{
    public class UpdateForwardAddress
    {
        public string address { get; set; }
        public string name { get; set; }
        public int forwards { get; set; }
        public string[] tags { get; set; }
        public Boolean forwardedDisabled { get; set; }
        public metaDataFA metaData { get; set; }
        public internalFAData internalData { get; set; }
        public AutoReplay autoreply { get; set; }

        public UpdateForwardAddress Convert(UniMail.Core.Dtos.Requests.Address.UpdateForwardAddress obj)
        {
            this.address = obj.address;
            this.name = obj.name;
            this.forwards = obj.forwards;
            this.tags = obj.tags;
            this.forwardedDisabled = obj.forwardedDisabled;
            // As in ForwardAddress, the DTO's metaData and internalData are not carried over; new
            // empty objects are set instead.
            this.metaData = new metaDataFA();
            this.internalData = new internalFAData();
            AutoReplay reply = new AutoReplay();
            if(obj.autoreply != null)
            {
                reply.status = obj.autoreply.status;
                reply.start = obj.autoreply.start;
                reply.end = obj.autoreply.end;
                reply.name = obj.autoreply.name;
                reply.subject = obj.autoreply.subject;
                reply.text = obj.autoreply.text;
                reply.html = obj.autoreply.html;
            }
            // This assignment sits outside the if, so autoreply is never null: a missing DTO
            // auto-reply yields the constructor defaults.
            this.autoreply = reply;

            return this;
        }
    }
}
