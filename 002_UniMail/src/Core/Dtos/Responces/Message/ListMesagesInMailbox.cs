/*
 * Response shapes for listing a mailbox's messages and for reading one message.
 * ListMesagesInMailBox pages MailBoxMessages summaries with cursors and the mailbox's specialUse.
 * MessageInformation adds the envelope, expiry, html parts, attachment list, metadata,
 * verification results and files. Address fields reuse AddressDetails from Requests.Message, while
 * Envelope and Rcpt here are local types.
 */
using System.Collections.Generic;
using UniMail.Core.Dtos.Requests.Message;

namespace UniMail.Core.Dtos.Responces.Message
{
    /// <summary>
    /// Paged message list; each cursor is false or the server's cursor string.
    /// </summary>
    public class ListMesagesInMailBox
    {
        public bool success { get; set; }
        public int total { get; set; }
        public int page { get; set; }
        /// <summary>
        /// Object-typed, so a caller must test for a string before passing it back as a cursor.
        /// </summary>
        public object previousCursor { get; set; }
        public object nextCursor { get; set; }
        public string specialUse { get; set; }
        public List<MailBoxMessages> results { get; set; }
        public string error { get; set; }
    }

    public class MailBoxMessages
    {
        /// <summary>
        /// id is an int here, while SubmitMessage's Message.id is a string. Ids from those two
        /// responses need converting before they can be compared.
        /// </summary>
        public int id { get; set; }
        public string mailbox { get; set; }
        public string thread { get; set; }
        public AddressDetails from { get; set; }
        public List<AddressDetails> to { get; set; }
        public List<AddressDetails> cc { get; set; }
        public List<AddressDetails> bcc { get; set; }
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
        /// <summary>
        /// Only a bool in the summary; MessageInformation.attachments holds the actual
        /// ResponseAttachment list.
        /// </summary>
        public bool attachments { get; set; }
        public List<string> references { get; set; }
        public contentType contentType { get; set; }
        public string code { get; set; }
        public string error { get; set; }
    }

    public class MessageInformation
    {
        public bool success { get; set; }
        public int id { get; set; }
        public string mailbox { get; set; }
        public string thread { get; set; }
        public string user { get; set; }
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
        /// <summary>
        /// html is held as a list of strings while text is a single string, so callers handle HTML
        /// per item or join it.
        /// </summary>
        public List<string> html { get; set; }
        public string text { get; set; }
        public List<ResponseAttachment> attachments { get; set; }
        public List<string> references { get; set; }
        /// <summary>
        /// A list of objects here, while UpdateMessage sends metaData as the memberless metaData
        /// class of this namespace.
        /// </summary>
        public List<object> metaData { get; set; }
        public VerificationResults verificationResults { get; set; }
        public contentType contentType { get; set; }
        /// <summary>
        /// A single Files object rather than a list.
        /// </summary>
        public Files files { get; set; }
        public string code { get; set; }
        public string error { get; set; }
    }

    /// <summary>
    /// The sender is a plain string and the recipients are Rcpt entries. This differs from the
    /// AddressDetails-based Envelope in the submit request.
    /// </summary>
    public class Envelope
    {
        public string from { get; set; }
        public List<Rcpt> rcpt { get; set; }
    }

    /// <summary>
    /// Each recipient carries a value string and a formatted string.
    /// </summary>
    public class Rcpt
    {
        public string value { get; set; }
        public string formatted { get; set; }
    }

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
    /// Keeps only value, so any other content-type fields in the payload are ignored on
    /// deserialization.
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

    /// <summary>
    /// Has no members, so it serializes to an empty object. Because UpdateMessage uses it as its
    /// metaData type, that field never carries data.
    /// </summary>
    public class metaData
    {
    }

    public class Files
    {
        public string id { get; set; }
        public string filename { get; set; }
        public string contentType { get; set; }
        public int size { get; set; }
    }

    /// <summary>
    /// spf and dkim are plain strings. tls groups the name, standardName and version strings.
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
