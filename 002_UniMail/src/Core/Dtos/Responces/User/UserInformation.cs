/*
 * Full user record: identity, language, retention, 2FA and encryption settings, public key, tags,
 * whitelist, scopes, forwarding targets, account state and a Limits object. Limits reuses the
 * ListUsers Quota for each limit kind, so every limit has long allowed and used values and a ttl
 * flag. MetaData and InternalData have no members, so the metaData and internalData fields keep no
 * server data.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.User
{
    public class UserInformation
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string language { get; set; }
        /// <summary>
        /// retention is long here but an int in UserDetails and UserUpdate.
        /// </summary>
        public long retention { get; set; }
        public List<string> enabled2fa { get; set; }
        public bool autoreply { get; set; }
        public bool encryptMessages { get; set; }
        public bool encryptForwarded { get; set; }
        public string pubKey { get; set; }
        public int spamLevel { get; set; }
        public bool keyInfo { get; set; }
        public MetaData metaData { get; set; }
        public InternalData internalData { get; set; }
        public List<string> targets { get; set; }
        /// <summary>
        /// One object that groups every limit kind under its own Quota, as the server sends it.
        /// </summary>
        public Limits limits { get; set; }
        public List<string> tags { get; set; }
        public List<string> fromWhitelist { get; set; }
        public List<string> disabledScopes { get; set; }
        public bool hasPasswordSet { get; set; }
        public bool activated { get; set; }
        public bool disabled { get; set; }
        public bool suspended { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }

    public class InternalData
    {
    }

    public class MetaData
    {
    }

    /// <summary>
    /// Several names differ from the request limit fields: imapMaxUpload becomes imapUpload,
    /// imapMaxDownload becomes imapDownload, pop3MaxDownload becomes pop3Download and receivedMax
    /// becomes received. Mapping by name will not pair these.
    /// </summary>
    public class Limits
    {
        public Quota quota { get; set; }
        public Quota recipients { get; set; }
        public Quota forwards { get; set; }
        public Quota received { get; set; }
        public Quota imapUpload { get; set; }
        public Quota imapDownload { get; set; }
        public Quota pop3Download { get; set; }
        public Quota pop3MaxMessages { get; set; }
        public Quota imapMaxConnections { get; set; }
    }

}
