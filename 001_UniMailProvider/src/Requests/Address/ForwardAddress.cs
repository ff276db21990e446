/*
 * Builds a forwarding-address request from the core DTO. Convert copies the plain fields, gives
 * metaData and internalData fresh empty objects, and builds a new AutoReplay that takes the DTO's
 * auto-reply values when the DTO has one. AutoReplay's constructor sets the values that remain
 * when the DTO carries no auto-reply.
 */
using System;

namespace UniMailProvider.Requests.Address
{
    public class ForwardAddress
    {
        public string address { get; set; }
        public string name { get; set; }
        public int forwards { get; set; }
        public Boolean allowWildcard { get; set; }
        public string[] tags { get; set; }
        public metaDataFA metaData { get; set; }
        public internalFAData internalData { get; set; }
        public AutoReplay autoreply { get; set; }

        public ForwardAddress Convert(UniMail.Core.Dtos.Requests.Address.ForwardAddress obj)
        {
            this.address = obj.address;
            this.name = obj.name;
            this.tags = obj.tags;
            this.forwards = obj.forwards;
            this.allowWildcard = obj.allowWildcard;
            // The DTO's metaData and internalData are not read here; both properties always become
            // new empty instances.
            this.metaData = new metaDataFA();
            this.internalData = new internalFAData();
            // Both branches assign reply, so autoreply never ends up null: when obj.autoreply is
            // null, it keeps status false and the empty strings set by the constructor.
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
                this.autoreply = reply;
            }
            else
            {
                this.autoreply = reply;
            }
            return this;
        }
    }
    public class internalFAData
    {
    }

    public class metaDataFA
    {
    }

    public class AutoReplay
    {
        /// <summary>
        /// With these defaults, an AutoReplay that nothing was copied into holds false and empty
        /// strings rather than nulls.
        /// </summary>
        public AutoReplay()
        {
            this.status = false;
            this.start = "";
            this.end = "";
            this.name = "";
            this.subject = "";
            this.text = "";
            this.html = "";
        }
        public Boolean status { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string name { get; set; }
        public string subject { get; set; }
        public string text { get; set; }
        public string html { get; set; }
    }

}
