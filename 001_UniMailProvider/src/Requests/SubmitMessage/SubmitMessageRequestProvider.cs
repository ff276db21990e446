using System;
using System.Collections.Generic;
using System.Linq;

namespace UniMailProvider.Requests.SubmitMessage
{
    /// <summary>
    /// Message to submit for delivery or to store as a draft.
    /// </summary>
    public class SubmitMessageFordelivery
    {
        public MessageReferences reference { get; set; }
        public string mailbox { get; set; }
        public bool uploadOnly { get; set; }
        public bool isDraft { get; set; }
        public string sendTime { get; set; }
        public Envelope Envelope { get; set; }

        public UniMailProvider.Requests.Message.AddressDetails from { get; set; }
        public List<UniMailProvider.Requests.Message.AddressDetails> to { get; set; }
        public List<UniMailProvider.Requests.Message.AddressDetails> cc { get; set; }
        public List<UniMailProvider.Requests.Message.AddressDetails> bcc { get; set; }

        public string subject { get; set; }
        public string text { get; set; }
        public string html { get; set; }
        public List<UniMailProvider.Requests.Message.Headers> headers { get; set; }
        public List<UniMailProvider.Requests.Message.Attachments> attachments { get; set; }
        public object meta { get; set; }
        public string sess { get; set; }
        public string ip { get; set; }

        /// <summary>
        /// reference, Envelope, to, cc, bcc, headers and attachments are never null after Convert;
        /// each missing input becomes an empty object or list.
        /// </summary>
        public SubmitMessageFordelivery Convert(UniMail.Core.Dtos.Requests.SubmitMessage.SubmitMessageFordelivery obj)
        {
            MessageReferences m = new UniMailProvider.Requests.SubmitMessage.MessageReferences();
            if (obj.reference != null)
            {
                m.id = obj.reference.id;
                m.mailbox = obj.reference.mailbox;
                m.action = obj.reference.action;
                reference = m;
            }
            else reference = m;
            mailbox = obj.mailbox;
            uploadOnly = obj.uploadOnly;
            isDraft = obj.isDraft;
            sendTime = obj.sendTime;

            UniMailProvider.Requests.SubmitMessage.Envelope oo = new UniMailProvider.Requests.SubmitMessage.Envelope();
            // When Envelope is set, its from and to must both be non-null, because they are read
            // without checks.
            if (obj.Envelope != null)
            {
                UniMailProvider.Requests.Message.AddressDetails af = new UniMailProvider.Requests.Message.AddressDetails();
                af.name = obj.Envelope.from.name;
                af.address = obj.Envelope.from.address;

                oo.from = af;
                List<UniMailProvider.Requests.Message.AddressDetails> ty = new List<UniMailProvider.Requests.Message.AddressDetails>();
                foreach (var item in obj.Envelope.to)
                {
                    UniMailProvider.Requests.Message.AddressDetails m0 = new UniMailProvider.Requests.Message.AddressDetails();
                    m0.name = item.name;
                    m0.address = item.address;
                    ty.Add(m0);
                }
                oo.to = ty;
                Envelope = oo;
            }
            else Envelope = oo;


			// obj.from is required, since it is dereferenced without a null check.
			UniMailProvider.Requests.Message.AddressDetails misc = new UniMailProvider.Requests.Message.AddressDetails();
            misc.name = obj.from.name;
            misc.address = obj.from.address;
            from = misc;
            List<UniMailProvider.Requests.Message.AddressDetails> ab = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.to != null)
            {
                foreach (var item in obj.to)
                {
                    UniMailProvider.Requests.Message.AddressDetails misc0 = new UniMailProvider.Requests.Message.AddressDetails();
                    misc0.name = item.name;
                    misc0.address = item.address;
                    ab.Add(misc0);
                }
                to = ab;
            }
            else to = ab;
            List<UniMailProvider.Requests.Message.AddressDetails> abcc = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.cc != null)
            {
                foreach (var item in obj.cc)
                {
                    UniMailProvider.Requests.Message.AddressDetails misc0 = new UniMailProvider.Requests.Message.AddressDetails();
                    misc0.name = item.name;
                    misc0.address = item.address;
                    abcc.Add(misc0);
                }
                cc = abcc;
            }
            else cc = abcc;
            List<UniMailProvider.Requests.Message.AddressDetails> abbcc = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.bcc != null)
            {
                foreach (var item in obj.bcc)
                {
                    UniMailProvider.Requests.Message.AddressDetails misc0 = new UniMailProvider.Requests.Message.AddressDetails();
                    misc0.name = item.name;
                    misc0.address = item.address;
                    abbcc.Add(misc0);
                }
                bcc = abbcc;
            }
            else bcc = abbcc;
            subject = obj.subject;
            text = obj.text;
            html = obj.html;
            List<UniMailProvider.Requests.Message.Headers> nm = new List<UniMailProvider.Requests.Message.Headers>();
            if (obj.headers != null)
            {
                foreach (var item in obj.headers)
                {
                    UniMailProvider.Requests.Message.Headers nm0 = new UniMailProvider.Requests.Message.Headers();
                    nm0.key = item.key;
                    nm0.value = item.value;
                    nm.Add(nm0);
                }
                headers = nm;
            }
            else headers = nm;
            if (obj.attachments != null)
            {
                List<UniMailProvider.Requests.Message.Attachments> ac = new List<UniMailProvider.Requests.Message.Attachments>();
                foreach (var item in obj.attachments)
                {
                    UniMailProvider.Requests.Message.Attachments ac0 = new UniMailProvider.Requests.Message.Attachments();
                    ac0.content = item.content;
                    ac0.filename = item.filename;
                    ac0.contentType = item.contentType;
                    ac0.cid = item.cid;
                    ac.Add(ac0);
                }
                attachments = ac;
            }
            else attachments = new List<UniMailProvider.Requests.Message.Attachments>();

            meta = obj.meta;
            sess = obj.sess;
            ip = obj.ip;
            return this;

        }
    }

    public class MessageReferences
    {
        public string mailbox { get; set; }
        public int id { get; set; }
        public string action { get; set; }
    }

    public class Envelope
    {
        public UniMailProvider.Requests.Message.AddressDetails from { get; set; }
        public List<UniMailProvider.Requests.Message.AddressDetails> to { get; set; }
    }

}
