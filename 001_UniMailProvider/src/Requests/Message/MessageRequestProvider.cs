using System;
using System.Collections.Generic;
using System.Linq;

namespace UniMailProvider.Requests.Message
{
    /// <summary>
    /// Update request for one stored message.
    /// </summary>
    public class UpdateMessage
    {
        public string message { get; set; }
        public string moveTo { get; set; }
        public bool seen { get; set; }
        public bool flagged { get; set; }
        public bool draft { get; set; }
        public string expires { get; set; }
        public UniMailProvider.Responces.Message.metaData metaData { get; set; }

        public UpdateMessage Convert(UniMail.Core.Dtos.Requests.Message.UpdateMessage obj)
        {
            message = obj.message;
            moveTo = obj.moveTo;
            seen = obj.seen;
            flagged = obj.flagged;
            draft = obj.draft;
            expires = obj.expires;
            // metaData is always replaced with an empty instance; the DTO's metaData is not read.
            UniMailProvider.Responces.Message.metaData meta = new UniMailProvider.Responces.Message.metaData();
            metaData= meta;
            return this;
        }
    }
    /// <summary>
    /// Upload request; either raw carries the whole message, or from, to, subject and text build
    /// it.
    /// </summary>
    public class UploadMessage 
    {
        //raw or
        //from, to , subject, text
        public bool unseen { get; set; }
        public bool draft { get; set; }
        public bool flagged { get; set; }
        public string raw { get; set; }
        public AddressDetails from { get; set; }
        public List<AddressDetails> to { get; set; }
        public List<AddressDetails> cc { get; set; }
        public List<AddressDetails> bcc { get; set; }
        public string subject { get; set; }
        public string text { get; set; }
        public string html { get; set; }
        public List<Headers> headers { get; set; }
        public string[] files { get; set; }
        public List <Attachments> attachments { get; set; }
        public object metaData { get; set; }
        public string sess { get; set; }

        /// <summary>
        /// from stays null when the message comes as raw with no sender; to, cc, bcc, headers and
        /// attachments fall back to empty lists.
        /// </summary>
        public UploadMessage Convert(UniMail.Core.Dtos.Requests.Message.UploadMessage obj)
        {
            unseen = obj.unseen;
            draft = obj.draft;
            flagged = obj.flagged;
            raw = obj.raw;
            AddressDetails ad = new UniMailProvider.Requests.Message.AddressDetails();
            if (obj.from != null)
            {
                ad.name = obj.from.name; 
                ad.address = obj.from.address;
                from = ad;
            }
            List<AddressDetails> ar = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.to != null)
            {
                foreach (var item in obj.to)
                {
                    AddressDetails ad0 = new UniMailProvider.Requests.Message.AddressDetails();
                    ad0.name = item.name;
                    ad0.address = item.address;
                    ar.Add(ad0);
                }
            }
            to = ar;
            List<AddressDetails> Lcc = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.cc!=null)
            {
                foreach (var item in obj.cc)
                {
                    AddressDetails Lcc0 = new UniMailProvider.Requests.Message.AddressDetails();
                    Lcc0.name = item.name;
                    Lcc0.address = item.address;
                    Lcc.Add(Lcc0);
                }
                cc = Lcc;
            }
            else cc = Lcc;

            List<AddressDetails> Lbcc = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if(obj.bcc!=null)
            {
                foreach (var item in obj.bcc)
                {
                    AddressDetails Lbcc0 = new UniMailProvider.Requests.Message.AddressDetails();
                    Lbcc0.name = item.name;
                    Lbcc0.address = item.address;
                    Lbcc.Add(Lbcc0);
                }
                bcc = Lbcc;
            }
            else bcc = Lbcc;
            subject = obj.subject;
            text = obj.text;
            // flagged is assigned a second time with the same value.
            flagged = obj.flagged;
            html = obj.html;
            List<Headers> lH = new List<UniMailProvider.Requests.Message.Headers>();
            if (obj.headers!=null)
            {
                foreach (var item in obj.headers)
                {
                    Headers lH0 = new UniMailProvider.Requests.Message.Headers();
                    lH0.key = item.key;
                    lH0.value = item.value;
                    lH.Add(lH0);
                }
                headers = lH;
            }
            else headers = lH;

            files = obj.files;
            List<Attachments> lAtt = new List<UniMailProvider.Requests.Message.Attachments>();
            if(obj.attachments!=null)
            {
                
                foreach (var item in obj.attachments)
                {
                    Attachments Latt0 = new UniMailProvider.Requests.Message.Attachments();
                    Latt0.content = item.content;
                    Latt0.filename = item.filename;
                    Latt0.contentType = item.contentType;
                    Latt0.cid = item.cid;
                    lAtt.Add(Latt0);
                }
                attachments = lAtt;
            }
            else attachments = lAtt;
            metaData = obj.metaData;
            sess = obj.sess;
            return this;
        }
    }

    public class AddressDetails
    {
        public string name { get; set; }
        public string address { get; set; }
    }

    public class Headers
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
