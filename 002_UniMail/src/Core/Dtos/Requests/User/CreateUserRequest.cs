/*
 * UserDetails is the body for creating a user. It holds identity and password fields, tags,
 * retention, encryption settings, numeric limits, names for the special mailboxes, disabled scopes
 * and a sender whitelist. Every numeric limit is a non-nullable int, so one the caller never sets
 * still holds 0.
 */
namespace UniMail.Core.Dtos.Requests.User
{
    public class UserDetails
    {
        public string username { get; set; }
        public string name { get; set; }
        public string password { get; set; }
        public bool hashedPassword { get; set; }
        public bool allowUnsafe { get; set; }
        public string address { get; set; }
        public bool requirePasswordChange { get; set; }
        public string[] tags { get; set; }
        public bool addTagsToAddress { get; set; }
        public int retention { get; set; }
        public bool uploadSentMessages { get; set; }
        public bool encryptMessages { get; set; }
        public bool encryptForwarded { get; set; }
        public string pubKey { get; set; }
        public object metaData { get; set; }
        public object internalData { get; set; }
        public string language { get; set; }
        public int spamLevel { get; set; }
        /// <summary>
        /// quota is an int here, while Quota.allowed in the user responses is long. A reported
        /// value above 2,147,483,647 will not fit back into this field.
        /// </summary>
        public int quota { get; set; }
        public int recipients { get; set; }
        public int forwards { get; set; }
        public int imapMaxUpload { get; set; }
        public int imapMaxDownload { get; set; }
        public int pop3MaxDownload { get; set; }
        public int pop3MaxMessages { get; set; }
        public int imapMaxConnections { get; set; }
        public int receivedMax { get; set; }
        /// <summary>
        /// Names the sent, junk, drafts and trash folders through EMailBoxes.
        /// </summary>
        public EMailBoxes mailboxes { get; set; }
        public string[] disabledScopes { get; set; }
        public string[] fromWhitelist { get; set; }
        public string sess { get; set; }
        public string ip { get; set; }

    }

    /// <summary>
    /// Four folder names as plain strings. A null entry is simply a missing name in this object.
    /// </summary>
    public class EMailBoxes
    {
        public string sent { get; set; }
        public string junk { get; set; }
        public string drafts { get; set; }
        public string trash { get; set; }
    }






}
