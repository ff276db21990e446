/*
 * Maps message requests from the UniMail.Core DTOs into this provider's request shapes. Each
 * Convert copies the DTO's fields onto the instance it is called on and returns that same
 * instance, so new UploadMessage().Convert(dto) yields the filled object. Address, header and
 * attachment entries are rebuilt one by one into new provider objects rather than passed through,
 * and a null source list becomes an empty list. AddressDetails and Headers are plain name/address
 * and key/value holders that the submit request mapping also fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UniMailProvider.Requests.Message
{
    /// <summary>
    /// Holds the update fields for a message; Convert fills it from the core UpdateMessage DTO.
    /// </summary>
    public class UpdateMessage
    {
        public string message { get; set; }
        public string moveTo { get; set; }
        public bool seen { get; set; }
        public bool flagged { get; set; }
        public bool draft { get; set; }
        public string expires { get; set; }
        /// <summary>
        /// Typed as the response-side metaData class, not a request-side one.
        /// </summary>
        public UniMailProvider.Responces.Message.metaData metaData { get; set; }

        /// <summary>
        /// Copies the scalar fields one to one; obj must not be null.
        /// </summary>
        public UpdateMessage Convert(UniMail.Core.Dtos.Requests.Message.UpdateMessage obj)
        {
            message = obj.message;
            moveTo = obj.moveTo;
            seen = obj.seen;
            flagged = obj.flagged;
            draft = obj.draft;
            expires = obj.expires;
            // metaData is not read from obj: every call assigns a new, empty response metaData
            // instance, replacing whatever the property held.
            metaData = new UniMailProvider.Responces.Message.metaData();
            return this;
        }
    }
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
            // sender is assigned to from only when obj.from is non-null; otherwise from keeps the
            // value it had before the call, which is null on a freshly constructed instance.
            AddressDetails sender = new UniMailProvider.Requests.Message.AddressDetails();
            if (obj.from != null)
            {
                sender.name = obj.from.name; 
                sender.address = obj.from.address;
                from = sender;
            }
            // Each recipient becomes a new AddressDetails, so the DTO's entry objects are not
            // shared. For example, two DTO entries give a two-item to list, and a null obj.to
            // gives an empty list.
            List<AddressDetails> toList = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.to != null)
            {
                foreach (var item in obj.to)
                {
                    AddressDetails toAddress = new UniMailProvider.Requests.Message.AddressDetails();
                    toAddress.name = item.name;
                    toAddress.address = item.address;
                    toList.Add(toAddress);
                }
            }
            to = toList;
            // cc follows the same rule as to, and both branches assign ccList, so cc is never null
            // after Convert.
            List<AddressDetails> ccList = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if (obj.cc!=null)
            {
                foreach (var item in obj.cc)
                {
                    AddressDetails ccAddress = new UniMailProvider.Requests.Message.AddressDetails();
                    ccAddress.name = item.name;
                    ccAddress.address = item.address;
                    ccList.Add(ccAddress);
                }
                cc = ccList;
            }
            else cc = ccList;

            // bcc uses the same pattern: a null obj.bcc still leaves an empty, non-null list.
            List<AddressDetails> bccList = new List<UniMailProvider.Requests.Message.AddressDetails>();
            if(obj.bcc!=null)
            {
                foreach (var item in obj.bcc)
                {
                    AddressDetails bccAddress = new UniMailProvider.Requests.Message.AddressDetails();
                    bccAddress.name = item.name;
                    bccAddress.address = item.address;
                    bccList.Add(bccAddress);
                }
                bcc = bccList;
            }
            else bcc = bccList;
            subject = obj.subject;
            text = obj.text;
            flagged = obj.flagged;
            html = obj.html;
            // Header pairs are copied in their original order, key and value unchanged.
            List<Headers> headerList = new List<UniMailProvider.Requests.Message.Headers>();
            if (obj.headers!=null)
            {
                foreach (var item in obj.headers)
                {
                    Headers header = new UniMailProvider.Requests.Message.Headers();
                    header.key = item.key;
                    header.value = item.value;
                    headerList.Add(header);
                }
                headers = headerList;
            }
            else headers = headerList;

            // files is assigned by reference, so this request and the DTO share the same array.
            files = obj.files;
            // Each attachment copies content, filename, contentType and cid into a new object; a
            // null source gives an empty list.
            List<Attachments> attachmentList = new List<UniMailProvider.Requests.Message.Attachments>();
            if(obj.attachments!=null)
            {
                
                foreach (var item in obj.attachments)
                {
                    Attachments attachment = new UniMailProvider.Requests.Message.Attachments();
                    attachment.content = item.content;
                    attachment.filename = item.filename;
                    attachment.contentType = item.contentType;
                    attachment.cid = item.cid;
                    attachmentList.Add(attachment);
                }
                attachments = attachmentList;
            }
            else attachments = attachmentList;
            // metaData is passed through as the same object, with no conversion.
            metaData = obj.metaData;
            sess = obj.sess;
            return this;
        }
    }

    /// <summary>
    /// Name and address pair used for from, to, cc and bcc here and in the submit request and its
    /// envelope.
    /// </summary>
    public class AddressDetails
    {
        public string name { get; set; }
        public string address { get; set; }
    }

    /// <summary>
    /// A single header as a key/value pair of strings.
    /// </summary>
    public class Headers
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
