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

        /// <summary>
        /// Metadata and internal data are always fresh empty objects, discarding any values on the
        /// source.
        /// </summary>
        public UpdateForwardAddress Convert2(UniMail.Core.Dtos.Requests.Address.UpdateForwardAddress obj)
        {
            this.address = obj.address;
            this.name = obj.name;
            this.forwards = obj.forwards;
            this.tags = obj.tags;
            this.forwardedDisabled = obj.forwardedDisabled;
            metaDataFA metaData1 = new metaDataFA();
            this.metaData = metaData1;
            internalFAData internalData1 = new internalFAData();
            this.internalData = internalData1;
            // The auto-reply is always set, falling back to defaults with status false when the
            // source has none.
            AutoReplay autoreply1 = new AutoReplay();
            if(obj.autoreply != null)
            {
                autoreply1.status = obj.autoreply.status;
                autoreply1.start = obj.autoreply.start;
                autoreply1.end = obj.autoreply.end;
                autoreply1.name = obj.autoreply.name;
                autoreply1.subject = obj.autoreply.subject;
                autoreply1.text = obj.autoreply.text;
                autoreply1.html = obj.autoreply.html;
            }
            this.autoreply = autoreply1;

            return this;
        }
    }
}
