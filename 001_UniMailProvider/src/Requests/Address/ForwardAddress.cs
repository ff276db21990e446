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

        /// <summary>
        /// Metadata and internal data are always replaced with fresh empty objects, so any values
        /// on the source are never sent.
        /// </summary>
        public ForwardAddress Convert(UniMail.Core.Dtos.Requests.Address.ForwardAddress obj)
        {
            this.address = obj.address;
            this.name = obj.name;
            this.tags = obj.tags;
            this.forwards = obj.forwards;
            this.allowWildcard = obj.allowWildcard;
            metaDataFA metaData1 = new metaDataFA();
            this.metaData = metaData1;
            internalFAData internalData1 = new internalFAData();
            this.internalData = internalData1;
            // A default auto-reply is always attached, so the outgoing request never carries a
            // null autoreply.
            AutoReplay autoreply1 = new AutoReplay();
            // With no source auto-reply, the default keeps status false and every text field as an
            // empty string.
            if(obj.autoreply != null)
            {
                autoreply1.status = obj.autoreply.status;
                autoreply1.start = obj.autoreply.start;
                autoreply1.end = obj.autoreply.end;
                autoreply1.name = obj.autoreply.name;
                autoreply1.subject = obj.autoreply.subject;
                autoreply1.text = obj.autoreply.text;
                autoreply1.html = obj.autoreply.html;
                this.autoreply = autoreply1;
            }
            else
            {
                this.autoreply = autoreply1;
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

    /// <summary>
    /// Serialised shape of an auto-reply; the constructor sets every field so none is null when
    /// sent.
    /// </summary>
    public class AutoReplay
    {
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
