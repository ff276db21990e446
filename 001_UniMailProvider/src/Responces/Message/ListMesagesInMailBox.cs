/*
 * Maps a page of messages listed from one mailbox into the core ListMesagesInMailBox object.
 * Convert copies the paging fields and passes both cursors through untouched as object values. It
 * then walks each MailBoxMessages entry and builds a fresh core MailBoxMessages, rebuilding the
 * sender, the to, cc and bcc address lists and the content type as core objects. The result list
 * and all three address lists are always non-null, and are empty when the reply omits them.
 * Convert reads only its argument, so it can be called on any instance.
 */
namespace UniMailProvider.Responces.Message
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UniMail.Core.Dtos.Responces.Message;
    /// <summary>
    /// A page of messages in one mailbox; each cursor is false or the server's cursor string.
    /// </summary>
    public class ListMesagesInMailBox
    {
        public bool success { get; set; }
        public int total { get; set; }
        public int page { get; set; }
        public object previousCursor { get; set; }
        public object nextCursor { get; set; }
        public string specialUse { get; set; }
        public List<MailBoxMessages> results { get; set; }
        public string error { get; set; }
        /// <summary>
        /// Messages keep reply order and none are filtered out; total and page are copied as given
        /// and are not checked against the number of results.
        /// </summary>
        public UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox Convert(ListMesagesInMailBox obj)
        {
            UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox listMessages = new UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox();
            listMessages.success = obj.success;
            listMessages.total = obj.total;
            listMessages.page = obj.page;
            listMessages.previousCursor = obj.previousCursor;
            listMessages.nextCursor = obj.nextCursor;
            // Created before the null check so that a reply with no results still yields an empty
            // list rather than null.
            List<UniMail.Core.Dtos.Responces.Message.MailBoxMessages> mailBoxMessagesList = new List<UniMail.Core.Dtos.Responces.Message.MailBoxMessages>();
            if (obj.results != null)
            {
                foreach (var item in obj.results)
                {
                    UniMail.Core.Dtos.Responces.Message.MailBoxMessages mailBoxMessages = new UniMail.Core.Dtos.Responces.Message.MailBoxMessages();
                    mailBoxMessages.id = item.id;
                    mailBoxMessages.mailbox = item.mailbox;
                    mailBoxMessages.thread = item.thread;
                    // A message without a sender, such as a draft, gets an empty sender; every
                    // message must carry a content type, as a null contentType throws.
                    UniMail.Core.Dtos.Requests.Message.AddressDetails from = new UniMail.Core.Dtos.Requests.Message.AddressDetails()
                    {
                        name = item.from?.name,
                        address = item.from?.address
                    };
                    mailBoxMessages.from = from;

                    // Recipients use the core Requests.Message.AddressDetails type, the same type
                    // as the sender above.
                    List<UniMail.Core.Dtos.Requests.Message.AddressDetails> toList = new List<UniMail.Core.Dtos.Requests.Message.AddressDetails>();
                    // A missing to list becomes an empty list; both branches assign toList and
                    // differ only in whether it was filled.
                    if (item.to != null)
                    {
                        foreach (var sub in item.to)
                        {
                            UniMail.Core.Dtos.Requests.Message.AddressDetails to = new UniMail.Core.Dtos.Requests.Message.AddressDetails
                            {
                                name = sub.name,
                                address = sub.address
                            };
                            toList.Add(to);
                        }
                        mailBoxMessages.to = toList;
                    }
                    else
                    {
                        mailBoxMessages.to = toList;
                    }
                    // A fresh list is needed here: reusing the one just assigned to to would make
                    // cc add into the same list object, so to would also show the cc addresses.
                    toList = new List<UniMail.Core.Dtos.Requests.Message.AddressDetails>();
                    if (item.cc != null)
                    {
                        foreach (var sub in item.cc)
                        {
                            UniMail.Core.Dtos.Requests.Message.AddressDetails cc = new UniMail.Core.Dtos.Requests.Message.AddressDetails
                            {
                                name = sub.name,
                                address = sub.address
                            };
                            toList.Add(cc);
                        }
                        mailBoxMessages.cc = toList;
                    }
                    else
                    {
                        mailBoxMessages.cc = toList;

                    }
                    // The same reason applies for bcc; without a new list, bcc entries would
                    // append into the cc list.
                    toList = new List<UniMail.Core.Dtos.Requests.Message.AddressDetails>();
                    if (item.bcc != null)
                    {
                        foreach (var sub in item.bcc)
                        {
                            UniMail.Core.Dtos.Requests.Message.AddressDetails bcc = new UniMail.Core.Dtos.Requests.Message.AddressDetails
                            {
                                name = sub.name,
                                address = sub.address
                            };
                            toList.Add(bcc);
                        }
                        mailBoxMessages.bcc = toList;
                    }
                    else
                    {
                        mailBoxMessages.bcc = toList;
                    }
                    mailBoxMessages.references = item.references;
                    UniMail.Core.Dtos.Responces.Message.contentType contentType = new UniMail.Core.Dtos.Responces.Message.contentType
                    {
                        value = item.contentType.value
                    };
                    mailBoxMessages.contentType = contentType;
                    mailBoxMessages.messageId = item.messageId;
                    mailBoxMessages.subject = item.subject;
                    // date stays the server's string and is not parsed.
                    mailBoxMessages.date = item.date;
                    mailBoxMessages.size = item.size;
                    mailBoxMessages.seen = item.seen;
                    mailBoxMessages.deleted = item.deleted;
                    mailBoxMessages.flagged = item.flagged;
                    mailBoxMessages.draft = item.draft;
                    mailBoxMessages.answered = item.answered;
                    mailBoxMessages.forwarded = item.forwarded;
                    mailBoxMessages.text = item.text;
                    // attachments is only a flag in a listed message, unlike the attachment list
                    // in MessageInformation; references above is likewise passed straight across.
                    mailBoxMessages.attachments = item.attachments;

                    mailBoxMessagesList.Add(mailBoxMessages);
                }
            }
            // error is copied after results, so a failed reply still carries whatever results and
            // paging it held.
            listMessages.results = mailBoxMessagesList;
            listMessages.error = obj.error;
            return listMessages;
        }
    }
    /// <summary>
    /// One message entry as the provider's list reply gives it; its address fields use the
    /// provider's Requests.Message.AddressDetails, which Convert maps to the core type.
    /// </summary>
    public class MailBoxMessages
    {

        public int id { get; set; }
        public string mailbox { get; set; }
        public string thread { get; set; }

        public UniMailProvider.Requests.Message.AddressDetails from { get; set; }
       
        public List<UniMailProvider.Requests.Message.AddressDetails> to { get; set; }

        public List<UniMailProvider.Requests.Message.AddressDetails> cc { get; set; }

        public List<UniMailProvider.Requests.Message.AddressDetails> bcc { get; set; }

        public string messageId { get; set; }
        public string subject { get; set; }
        public string date { get; set; }
        public int size { get; set; }
        public bool seen { get; set; }
        public bool deleted { get; set; }
        public bool flagged { get; set; }
        public bool draft { get; set; }
        public bool answered { get; set; }
        public bool forwarded { get; set; }
        public string text { get; set; }
        public bool attachments { get; set; }
        public List<string> references { get; set; }
        /// <summary>
        /// Unqualified contentType resolves to the provider class declared with MessageInformation
        /// in this namespace, not to the core one imported above.
        /// </summary>
        public contentType contentType { get; set; }
        public string code { get; set; }
        public string error { get; set; }
    }

}
