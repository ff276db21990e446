/*
 * Maps the provider's full user-detail reply into the core UserInformation object. Convert copies
 * the scalar and list fields and replaces metaData and internalData with new empty core objects.
 * It always builds a core Limits, filling each of its nine quotas through ConvertQuota when the
 * reply has limits. ConvertQuota turns one provider Quota into a core one and returns null for
 * null, so missing individual limits stay null. Convert reads only its argument.
 */
namespace UniMailProvider.Responces.User
{
    using System;
    using System.Collections.Generic;
    using UniMail.Core.Dtos.Responces.User;

    /// <summary>
    /// Full user detail reply. The nested metaData and internalData contents are not carried into
    /// the core object.
    /// </summary>
    public class UserInformation
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string language { get; set; }
        /// <summary>
        /// retention is a long here, unlike the int retention of a mailbox entry.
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
        /// <summary>
        /// Limits always ends up non-null; missing limits leave an empty one.
        /// </summary>
        public UniMail.Core.Dtos.Responces.User.UserInformation Convert(UserInformation obj)
        {
            // Core types are written fully qualified because this namespace declares its own
            // UserInformation, Limits, Quota, MetaData and InternalData.
            UniMail.Core.Dtos.Responces.User.UserInformation userInformation = new UniMail.Core.Dtos.Responces.User.UserInformation();
            userInformation.success = obj.success;
            userInformation.id = obj.id;
            userInformation.username = obj.username;
            userInformation.name = obj.name;
            userInformation.address = obj.address;
            userInformation.language = obj.language;
            userInformation.retention = obj.retention;
            userInformation.enabled2fa = obj.enabled2fa;
            userInformation.autoreply = obj.autoreply;
            userInformation.encryptMessages = obj.encryptMessages;
            userInformation.encryptForwarded = obj.encryptForwarded;
            userInformation.pubKey = obj.pubKey;

            // New empty objects are set whatever the reply holds, so these two are never null in
            // the output.
            userInformation.metaData = new UniMail.Core.Dtos.Responces.User.MetaData();
            userInformation.internalData = new UniMail.Core.Dtos.Responces.User.InternalData();
            userInformation.targets = obj.targets;

            UniMail.Core.Dtos.Responces.User.Limits limits = new UniMail.Core.Dtos.Responces.User.Limits();
            if (obj.limits != null)
            {
                var replyLimits = obj.limits;
                // A quota the reply leaves out stays null.
                limits.quota = ConvertQuota(replyLimits.quota);
                limits.recipients = ConvertQuota(replyLimits.recipients);
                limits.forwards = ConvertQuota(replyLimits.forwards);
                limits.received = ConvertQuota(replyLimits.received);
                limits.imapUpload = ConvertQuota(replyLimits.imapUpload);
                limits.imapDownload = ConvertQuota(replyLimits.imapDownload);
                limits.pop3Download = ConvertQuota(replyLimits.pop3Download);
                limits.pop3MaxMessages = ConvertQuota(replyLimits.pop3MaxMessages);
                // All nine Limits properties are mapped here, so a limit added to Limits also
                // needs its own line.
                limits.imapMaxConnections = ConvertQuota(replyLimits.imapMaxConnections);
                userInformation.limits = limits;
            }
            else
            {
                userInformation.limits = limits;
            }
           
            userInformation.tags = obj.tags;
            userInformation.fromWhitelist = obj.fromWhitelist;
            userInformation.disabledScopes = obj.disabledScopes;
            userInformation.spamLevel = obj.spamLevel;
            userInformation.keyInfo = obj.keyInfo;
           
            userInformation.targets = obj.targets;
            userInformation.tags = obj.tags;
            userInformation.fromWhitelist = obj.fromWhitelist;
            userInformation.disabledScopes = obj.disabledScopes;
            userInformation.hasPasswordSet = obj.hasPasswordSet;
            userInformation.activated = obj.activated;
            userInformation.disabled = obj.disabled;
            userInformation.suspended = obj.suspended;
            // error and code are copied regardless of success, so a failed lookup still returns a
            // filled core object carrying whatever other fields the reply held.
            userInformation.error = obj.error;
            userInformation.code = obj.code;
            return userInformation;


        }

        /// <summary>
        /// Copies one quota; a null quota gives null.
        /// </summary>
        internal static UniMail.Core.Dtos.Responces.User.Quota ConvertQuota(Quota quota) {
            if (quota == null)
                return null;
            // Worked case: a reply whose limits carry quota {allowed 1000, used 250, ttl false}
            // but no forwards gives limits.quota as a new core Quota with those three values, and
            // limits.forwards as null.
            UniMail.Core.Dtos.Responces.User.Quota copy = new UniMail.Core.Dtos.Responces.User.Quota();
            copy.allowed = quota.allowed;
            copy.used = quota.used;
            // ttl is copied as a flag; nothing is computed from allowed and used, such as
            // remaining space.
            copy.ttl = quota.ttl;
            return copy;
            }
    }

    /// <summary>
    /// Empty; Convert does not read it and sets a new core InternalData instead.
    /// </summary>
    public class InternalData
    {
    }
    public class MetaData
    {
    }

    /// <summary>
    /// Each of the nine limits reuses the Quota shape from the user list: allowed, used and ttl.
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
