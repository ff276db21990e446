/*
 * Submit request that reuses the Requests.Message part types and adds delivery controls. These are
 * a referenced message, a target mailbox, upload-only and draft flags, a send time, an explicit
 * envelope, and session and IP strings.
 */
using System.Collections.Generic;
using UniMail.Core.Dtos.Requests.Message;

namespace UniMail.Core.Dtos.Requests.SubmitMessage
{
    public class SubmitMessageFordelivery
    {
        public MessageReferences reference { get; set; }
        public string mailbox { get; set; }
        public bool uploadOnly { get; set; }
        public bool isDraft { get; set; }
        public string sendTime { get; set; }
        public Envelope Envelope { get; set; }
        public AddressDetails from { get; set; }
        public List<AddressDetails> to { get; set; }
        public List<AddressDetails> cc { get; set; }
        public List<AddressDetails> bcc { get; set; }
        public string subject { get; set; }
        public string text { get; set; }
        public string html { get; set; }
        public List<Headers> headers { get; set; }
        public List<Attachments> attachments { get; set; }
        /// <summary>
        /// Named meta, unlike metaData in UploadMessage, so it serializes under a different key.
        /// </summary>
        public object meta { get; set; }
        public string sess { get; set; }
        public string ip { get; set; }


    }

    /// <summary>
    /// Points at an existing message by mailbox and int id, with an action string.
    /// </summary>
    public class MessageReferences
    {
        public string mailbox { get; set; }
        public int id { get; set; }
        public string action { get; set; }
    }

    /// <summary>
    /// Sender and recipients given apart from the from/to header fields. Responces.Message has its
    /// own Envelope with a string sender and Rcpt entries instead.
    /// </summary>
    public class Envelope
    {
        public AddressDetails from { get; set; }
        public List<AddressDetails> to { get; set; }
    }
}
