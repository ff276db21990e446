/*
 * Maps a submit request from the core SubmitMessageFordelivery DTO by filling the instance Convert
 * is called on and returning it. Nested parts are rebuilt into new provider objects: the message
 * reference, the envelope, the sender, the recipient lists, the headers and the attachments. These
 * reuse AddressDetails, Headers and Attachments from the message request namespace. Optional parts
 * that are null in the DTO become empty objects or empty lists rather than null, but the sender
 * and the envelope's own fields are read without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UniMailProvider.Requests.SubmitMessage
{
    public class SubmitMessageFordelivery
    {
        /// <summary>
        /// Never null after Convert; see the reference handling at the start of Convert.
        /// </summary>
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
        /// obj must not be null; scalar flags such as uploadOnly and isDraft are copied as given.
        /// </summary>
        public SubmitMessageFordelivery Convert(UniMail.Core.Dtos.Requests.SubmitMessage.SubmitMessageFordelivery obj)
        {
            // When obj.reference is null, reference becomes a MessageReferences with id 0 and null
            // mailbox and action, so callers never see a null reference.
            MessageReferences messageReference = new UniMailProvider.Requests.SubmitMessage.MessageReferences();
            if (obj.reference != null)
            {
                messageReference.id = obj.reference.id;
                messageReference.mailbox = obj.reference.mailbox;
                messageReference.action = obj.reference.action;
                reference = messageReference;
            }
            else reference = messageReference;
            mailbox = obj.mailbox;
            uploadOnly = obj.uploadOnly;
            isDraft = obj.isDraft;
            sendTime = obj.sendTime;

            // A null obj.Envelope leaves Envelope as an empty instance whose from and to are both
            // null.
            UniMailProvider.Requests.SubmitMessage.Envelope envelope = new UniMailProvider.Requests.SubmitMessage.Envelope();
            if (obj.Envelope != null)
            {
                UniMailProvider.Requests.Message.AddressDetails envelopeFrom = new UniMailProvider.Requests.Message.AddressDetails();
                // obj.Envelope.from is read without a check, so an envelope with no sender throws
                // NullReferenceException here, and a null obj.Envelope.to throws in the loop
                // below.
                envelopeFrom.name = obj.Envelope.from.name;
                envelopeFrom.address = obj.Envelope.from.address;

                envelope.from = envelopeFrom;
                List<UniMailProvider.Requests.Message.AddressDetails> envelopeTo = new List<UniMailProvider.Requests.Message.AddressDetails>();
                // Envelope recipients are copied in order into new AddressDetails; an empty DTO
                // list gives an empty to list.
                foreach (var item in obj.Envelope.to)
                {
                    UniMailProvider.Requests.Message.AddressDetails recipient = new UniMailProvider.Requests.Message.AddressDetails();
                    recipient.name = item.name;
                    recipient.address = item.address;
                    envelopeTo.Add(recipient);
                }
                envelope.to = envelopeTo;
                Envelope = envelope;
            }
            else Envelope = envelope;


			// Unlike the optional lists below, the sender is copied unconditionally, so a null
			// obj.from throws NullReferenceException at this point.
			UniMailProvider.Requests.Message.AddressDetails sender = new UniMailProvider.Requests.Message.AddressDetails();
            sender.name = obj.from.name;
            sender.address = obj.from.address;
            from = sender;
            // to, cc and bcc each become empty lists when the DTO's list is null, so none of them
            // is null after Convert.
            List<UniMailProvider.Requests.Message.AddressDetails> toList = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.to != null)
            {
                foreach (var item in obj.to)
                {
                    UniMailProvider.Requests.Message.AddressDetails toAddress = new UniMailProvider.Requests.Message.AddressDetails();
                    toAddress.name = item.name;
                    toAddress.address = item.address;
                    toList.Add(toAddress);
                }
                to = toList;
            }
            else to = toList;
            List<UniMailProvider.Requests.Message.AddressDetails> ccList = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.cc != null)
            {
                foreach (var item in obj.cc)
                {
                    UniMailProvider.Requests.Message.AddressDetails ccAddress = new UniMailProvider.Requests.Message.AddressDetails();
                    ccAddress.name = item.name;
                    ccAddress.address = item.address;
                    ccList.Add(ccAddress);
                }
                cc = ccList;
            }
            else cc = ccList;
            List<UniMailProvider.Requests.Message.AddressDetails> bccList = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.bcc != null)
            {
                foreach (var item in obj.bcc)
                {
                    UniMailProvider.Requests.Message.AddressDetails bccAddress = new UniMailProvider.Requests.Message.AddressDetails();
                    bccAddress.name = item.name;
                    bccAddress.address = item.address;
                    bccList.Add(bccAddress);
                }
                bcc = bccList;
            }
            else bcc = bccList;
            subject = obj.subject;
            text = obj.text;
            html = obj.html;
            // Headers keep their order; a null source gives an empty list.
            List<UniMailProvider.Requests.Message.Headers> headerList = new List<UniMailProvider.Requests.Message.Headers>();
            if (obj.headers != null)
            {
                foreach (var item in obj.headers)
                {
                    UniMailProvider.Requests.Message.Headers header = new UniMailProvider.Requests.Message.Headers();
                    header.key = item.key;
                    header.value = item.value;
                    headerList.Add(header);
                }
                headers = headerList;
            }
            else headers = headerList;
            // Here the list is created only inside the non-null branch and the else branch builds
            // its own empty list; either way attachments ends up non-null.
            if (obj.attachments != null)
            {
                List<UniMailProvider.Requests.Message.Attachments> attachmentList = new List<UniMailProvider.Requests.Message.Attachments>();
                foreach (var item in obj.attachments)
                {
                    UniMailProvider.Requests.Message.Attachments attachment = new UniMailProvider.Requests.Message.Attachments();
                    attachment.content = item.content;
                    attachment.filename = item.filename;
                    attachment.contentType = item.contentType;
                    attachment.cid = item.cid;
                    attachmentList.Add(attachment);
                }
                attachments = attachmentList;
            }
            else attachments = new List<UniMailProvider.Requests.Message.Attachments>();

            // meta is handed over as the same object; sess and ip are copied as strings.
            meta = obj.meta;
            sess = obj.sess;
            ip = obj.ip;
            return this;

        }
    }

    /// <summary>
    /// Points at a stored message by mailbox and numeric id, plus an action string; on an empty
    /// instance id is 0 and the strings are null.
    /// </summary>
    public class MessageReferences
    {
        public string mailbox { get; set; }
        public int id { get; set; }
        public string action { get; set; }
    }

    /// <summary>
    /// Sender and recipient list kept separate from the from and to fields of the submit request
    /// itself.
    /// </summary>
    public class Envelope
    {
        public UniMailProvider.Requests.Message.AddressDetails from { get; set; }
        public List<UniMailProvider.Requests.Message.AddressDetails> to { get; set; }
    }

}
