/*
 * Maps the provider's full single-message reply into the core MessageInformation object, including
 * its nested envelope, addresses, attachments, verification results, content type and file
 * details. Convert builds each nested core object anew from the matching provider helper class
 * declared below. The to, cc, bcc and attachment lists always come out non-null. Envelope, from,
 * verificationResults, contentType and files are set only when the reply has them. references,
 * metaData, html and the scalar fields are assigned as they stand, and Convert reads only its
 * argument.
 */
namespace UniMailProvider.Responces.Message
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UniMail.Core.Dtos.Responces.Message;
    using UniMailProvider.Requests.Message;

    public class MessageInformation
    {
        public bool success { get; set; }
        public int id { get; set; }
        public string mailbox { get; set; }
        public string thread { get; set; }
        public string user { get; set; }
        /// <summary>
        /// Envelope and the other helper types resolve to the provider classes below in this
        /// namespace rather than to the core types of the same names.
        /// </summary>
        public Envelope envelope { get; set; }
        public AddressDetails from { get; set; }
        public List<AddressDetails> to { get; set; }
        public List<AddressDetails> cc { get; set; }
        public List<AddressDetails> bcc { get; set; }
        public string subject { get; set; }
        public string messageId { get; set; }
        public string date { get; set; }
        public string expires { get; set; }
        public int size { get; set; }
        public bool seen { get; set; }
        public bool deleted { get; set; }
        public bool flagged { get; set; }
        public bool draft { get; set; }
        public bool answered { get; set; }
        public bool forwarded { get; set; }
        public List<string> html { get; set; }
        public string text { get; set; }
        public List<ResponseAttachment> attachments { get; set; }
        public List<string> references { get; set; }
        /// <summary>
        /// Entries are untyped and are handed to the core object without conversion.
        /// </summary>
        public List<object> metaData { get; set; }
        public VerificationResults verificationResults { get; set; }
        public contentType contentType { get; set; }
        public Files files { get; set; }
        public string code { get; set; }
        public string error { get; set; }

        /// <summary>
        /// Builds the core message in three passes: nested objects that need a null check, list
        /// fields that default to empty, then plain values.
        /// </summary>
        public UniMail.Core.Dtos.Responces.Message.MessageInformation Convert(MessageInformation obj)
        {
            UniMail.Core.Dtos.Responces.Message.MessageInformation messageInformation = new UniMail.Core.Dtos.Responces.Message.MessageInformation();
            messageInformation.success = obj.success;
            messageInformation.id = obj.id;
            messageInformation.thread = obj.thread;
            messageInformation.user = obj.user;
            // Without an envelope, the core envelope is left unset. When an envelope is present,
            // its rcpt must not be null, since the loop below iterates it without a check.
            if (obj.envelope != null)
            {
                UniMail.Core.Dtos.Responces.Message.Envelope envelope = new UniMail.Core.Dtos.Responces.Message.Envelope();
                envelope.from = obj.envelope.from;
                List<UniMail.Core.Dtos.Responces.Message.Rcpt> rcptslist = new List<UniMail.Core.Dtos.Responces.Message.Rcpt>();
                // Each recipient keeps both its value and formatted strings, and recipient order
                // is preserved.
                foreach (var item in obj.envelope.rcpt)
                {
                    UniMail.Core.Dtos.Responces.Message.Rcpt rcpt = new UniMail.Core.Dtos.Responces.Message.Rcpt();
                    rcpt.value = item.value;
                    rcpt.formatted = item.formatted;
                    rcptslist.Add(rcpt);
                }
                envelope.rcpt = rcptslist;
                messageInformation.envelope = envelope;
            }
            // Unlike the list mapping, which always builds a sender, a reply without from leaves
            // the core from unset here.
            if (obj.from != null)
            {
                UniMail.Core.Dtos.Requests.Message.AddressDetails from = new UniMail.Core.Dtos.Requests.Message.AddressDetails();
                from.name = obj.from.name;
                from.address = obj.from.address;
                messageInformation.from = from;
            }
            // to, cc and bcc each get their own new list, so a missing field yields an empty list
            // and no two fields share one.
            List<UniMail.Core.Dtos.Requests.Message.AddressDetails> tolist = new List<UniMail.Core.Dtos.Requests.Message.AddressDetails>();
            if (obj.to != null)
            {
                foreach (var item in obj.to)
                {
                    UniMail.Core.Dtos.Requests.Message.AddressDetails to = new UniMail.Core.Dtos.Requests.Message.AddressDetails();
                    to.name = item.name;
                    to.address = item.address;
                    tolist.Add(to);
                }
                messageInformation.to = tolist;
            }
            else
            {
                messageInformation.to = tolist;
            }
            List<UniMail.Core.Dtos.Requests.Message.AddressDetails> cclist = new List<UniMail.Core.Dtos.Requests.Message.AddressDetails>();
            if (obj.cc != null)
            {
                foreach (var item in obj.cc)
                {
                    UniMail.Core.Dtos.Requests.Message.AddressDetails cc = new UniMail.Core.Dtos.Requests.Message.AddressDetails();
                    cc.name = item.name;
                    cc.address = item.address;
                    cclist.Add(cc);
                }
                messageInformation.cc = cclist;
            }
            else
            {
                messageInformation.cc = cclist;
            }

            List<UniMail.Core.Dtos.Requests.Message.AddressDetails> bcclist = new List<UniMail.Core.Dtos.Requests.Message.AddressDetails>();
            if (obj.bcc != null)
            {
                foreach (var item in obj.bcc)
                {
                    UniMail.Core.Dtos.Requests.Message.AddressDetails bcc = new UniMail.Core.Dtos.Requests.Message.AddressDetails();
                    bcc.name = item.name;
                    bcc.address = item.address;
                    bcclist.Add(bcc);
                }
                messageInformation.bcc = bcclist;
            }
            else
            {
                messageInformation.bcc = bcclist;
            }
            // Attachment details are copied field by field; sizeKb is passed on as the integer the
            // reply holds, with no unit conversion.
            List<UniMail.Core.Dtos.Responces.Message.ResponseAttachment> attachmentsList = new List<UniMail.Core.Dtos.Responces.Message.ResponseAttachment>();
            if (obj.attachments != null)
            {
                foreach (var item in obj.attachments)
                {
                    UniMail.Core.Dtos.Responces.Message.ResponseAttachment responseAttachment = new UniMail.Core.Dtos.Responces.Message.ResponseAttachment();
                    responseAttachment.id = item.id;
                    responseAttachment.hash = item.hash;
                    responseAttachment.filename = item.filename;
                    responseAttachment.contentType = item.contentType;
                    responseAttachment.disposition = item.disposition;
                    responseAttachment.transferEncoding = item.transferEncoding;
                    responseAttachment.related = item.related;
                    responseAttachment.sizeKb = item.sizeKb;
                    attachmentsList.Add(responseAttachment);

                }
                messageInformation.attachments = attachmentsList;
            }
            else
            {
                messageInformation.attachments = attachmentsList;
            }
            // references, metaData and, further down, html are assigned as whole lists and are not
            // replaced by empty lists when missing.
            messageInformation.references = obj.references;
            messageInformation.metaData = obj.metaData;
            // A verificationResults object must carry tls, whose three fields are read without a
            // check; spf and dkim are copied as plain strings.
            if (obj.verificationResults != null)
            {
                UniMail.Core.Dtos.Responces.Message.VerificationResults verificationResults = new UniMail.Core.Dtos.Responces.Message.VerificationResults();
                UniMail.Core.Dtos.Responces.Message.Tls tls = new UniMail.Core.Dtos.Responces.Message.Tls();
                tls.name = obj.verificationResults.tls.name;
                tls.standardName = obj.verificationResults.tls.standardName;
                tls.version = obj.verificationResults.tls.version;
                verificationResults.tls = tls;
                verificationResults.spf = obj.verificationResults.spf;
                verificationResults.dkim = obj.verificationResults.dkim;
                messageInformation.verificationResults = verificationResults;
            }
            // Only the value string of the content type is copied.
            if (obj.contentType != null)
            {
                UniMail.Core.Dtos.Responces.Message.contentType contentType = new UniMail.Core.Dtos.Responces.Message.contentType();
                contentType.value = obj.contentType.value;
                messageInformation.contentType = contentType;
            }
            // files is a single object, not a list, and is rebuilt only when present.
            if (obj.files != null)
            {
                UniMail.Core.Dtos.Responces.Message.Files files = new UniMail.Core.Dtos.Responces.Message.Files();
                files.id = obj.files.id;
                files.filename = obj.files.filename;
                files.contentType = obj.files.contentType;
                files.size = obj.files.size;
                messageInformation.files = files;

            }

            // The remaining scalars and strings pass through unchanged; date and expires stay
            // strings and are not parsed.
            messageInformation.subject = obj.subject;
            messageInformation.messageId = obj.messageId;
            messageInformation.date = obj.date;
            messageInformation.size = obj.size;
            messageInformation.seen = obj.seen;
            messageInformation.deleted = obj.deleted;
            messageInformation.flagged = obj.flagged;
            messageInformation.answered = obj.answered;
            messageInformation.forwarded = obj.forwarded;
            messageInformation.html = obj.html;
            messageInformation.text = obj.text;
            messageInformation.draft = obj.draft;
            messageInformation.mailbox = obj.mailbox;
            messageInformation.expires = obj.expires;
            // code and error are copied whatever success says, so a failed reply carries them to
            // the core object together with any other fields it had.
            messageInformation.code = obj.code;
            messageInformation.error = obj.error;
            return messageInformation;

        }
    }
    /// <summary>
    /// Delivery envelope: the sender as one string plus a list of recipients.
    /// </summary>
    public class Envelope
    {
        public string from { get; set; }
        public List<Rcpt> rcpt { get; set; }
    }
    /// <summary>
    /// A recipient entry with two strings, value and formatted, both copied as they are.
    /// </summary>
    public class Rcpt
    {
        public string value { get; set; }
        public string formatted { get; set; }
    }

    /// <summary>
    /// Attachment metadata; Convert copies all eight fields into the core ResponseAttachment.
    /// </summary>
    public class ResponseAttachment
    {
        public string id { get; set; }
        public string hash { get; set; }
        public string filename { get; set; }
        public string contentType { get; set; }
        public string disposition { get; set; }
        public string transferEncoding { get; set; }
        public bool related { get; set; }
        public int sizeKb { get; set; }

    }
    /// <summary>
    /// The lower-case name matches the core type's; inside this namespace, unqualified contentType
    /// refers to this class, including in MailBoxMessages.
    /// </summary>
    public class contentType
    {
        public string value { get; set; }

    }


    public class Params
    {
        public string boundary { get; set; }
    }
    public class Reference
    {

    }
    public class metaData
    {

    }
    /// <summary>
    /// Details of one file (id, filename, content type and an integer size), all copied by Convert.
    /// </summary>
    public class Files
    {
        public string id { get; set; }
        public string filename { get; set; }
        public string contentType { get; set; }
        public int size { get; set; }
    }
    /// <summary>
    /// spf and dkim are kept as strings; tls is a nested object that Convert expects to be present
    /// whenever this object is.
    /// </summary>
    public class VerificationResults
    {
        public string spf { get; set; }
        public string dkim { get; set; }
        public Tls tls { get; set; }

    }
    public class Tls
    {

        public string name { get; set; }
        public string standardName { get; set; }
        public string version { get; set; }


    }
}
