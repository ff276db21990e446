/*
 * Maps user-management requests from the UniMail.Core user DTOs into provider request shapes. Each
 * Convert copies the DTO's fields onto the instance it is called on and returns that instance.
 * Arrays and object-typed fields such as tags, metaData and internalData are assigned by
 * reference, not cloned. UserDetails is the only mapping with a nested object: its mailbox folder
 * names go into an EMailBoxes, whose constructor supplies default names that survive only when the
 * DTO gives no mailboxes. Every request here carries sess and ip copied straight from the DTO.
 */
using System;

namespace UniMailProvider.Requests.User
{
    /// <summary>
    /// Carries only the session and ip values; Convert copies both and returns this.
    /// </summary>
    public class CancelUserDeletionTask
    {
        public string sess { get; set; }
        public string ip { get; set; }

        public CancelUserDeletionTask Convert(UniMail.Core.Dtos.Requests.User.CancelUserDeletionTask obj)
        {
            sess = obj.sess;
            ip = obj.ip;
            return this;
        }
    }
    /// <summary>
    /// Besides sess and ip, carries validAfter.
    /// </summary>
    public class ResetPassword
    {
        public string validAfter { get; set; }

        public string sess { get; set; }
        public string ip { get; set; }

        public ResetPassword Convert(UniMail.Core.Dtos.Requests.User.ResetPassword obj)
        {
            // validAfter is passed on as the DTO's string, with no parsing or format check.
            validAfter = obj.validAfter;
            sess = obj.sess;
            ip = obj.ip;
            return this;
        }
    }

    /// <summary>
    /// Holds a user's account, password, encryption, limit and folder settings together with sess
    /// and ip.
    /// </summary>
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
        public int quota { get; set; }
        public int recipients { get; set; }
        public int forwards { get; set; }
        public int imapMaxUpload { get; set; }
        public int imapMaxDownload { get; set; }
        public int pop3MaxDownload { get; set; }
        public int pop3MaxMessages { get; set; }
        public int imapMaxConnections { get; set; }
        public int receivedMax { get; set; }
        public EMailBoxes mailboxes { get; set; }
        public string[] disabledScopes { get; set; }
        public string[] fromWhitelist { get; set; }
        public string sess { get; set; }
        public string ip { get; set; }

        public UserDetails Convert(UniMail.Core.Dtos.Requests.User.UserDetails obj)
        {
            username = obj.username;
            name = obj.name;
            // password is copied as given; hashedPassword is copied beside it, and nothing here
            // hashes or checks the value.
            password = obj.password;
            hashedPassword = obj.hashedPassword;
            allowUnsafe = obj.allowUnsafe;
            address = obj.address;
            requirePasswordChange = obj.requirePasswordChange;
            tags = obj.tags;
            addTagsToAddress = obj.addTagsToAddress;
            // The numeric settings from retention through receivedMax are copied with no range
            // checks, so 0 or negative values pass through unchanged.
            retention = obj.retention;
            uploadSentMessages = obj.uploadSentMessages;
            encryptMessages = obj.encryptMessages;
            encryptForwarded = obj.encryptForwarded;
            pubKey = obj.pubKey;
            metaData = obj.metaData;
            internalData = obj.internalData;
            language = obj.language;
            spamLevel = obj.spamLevel;
            quota = obj.quota;
            recipients = obj.recipients;
            forwards = obj.forwards;
            imapMaxUpload = obj.imapMaxUpload;
            imapMaxDownload = obj.imapMaxDownload;
            pop3MaxDownload = obj.pop3MaxDownload;
            pop3MaxMessages = obj.pop3MaxMessages;
            imapMaxConnections = obj.imapMaxConnections;
            receivedMax = obj.receivedMax;
            // folders starts with the constructor defaults Sent, Junk, Drafts and Trash. With a
            // non-null obj.mailboxes all four are overwritten, so a null name in the DTO replaces
            // its default instead of keeping it. For example, sent = "Sent Items" with the other
            // three null gives "Sent Items" and three nulls.
            EMailBoxes folders = new UniMailProvider.Requests.User.EMailBoxes();
            if (obj.mailboxes != null)
            {
                folders.sent = obj.mailboxes.sent;
                folders.junk = obj.mailboxes.junk;
                folders.drafts = obj.mailboxes.drafts;
                folders.trash = obj.mailboxes.trash;
                mailboxes = folders;
            }
            else mailboxes = folders;
            // disabledScopes and fromWhitelist are shared arrays: changing an element later shows
            // in both the DTO and this request.
            disabledScopes = obj.disabledScopes;
            fromWhitelist = obj.fromWhitelist;
            sess = obj.sess;
            ip = obj.ip;
            return this;
        }
    }

    

    public class EMailBoxes
    {
        //*Mailbox folders, specify to use non-default folders
        //for special purposes, eg. "Sent Items" for Sent Mail folder,
        //or to disable special folder before copying to the new user mailbox */

        public EMailBoxes()
        {
            // These defaults apply to every new instance, including the one UserDetails.Convert
            // keeps when the DTO has no mailboxes.
            sent = "Sent";
            junk = "Junk";
            drafts = "Drafts";
            trash = "Trash";
        }

        public string sent { get; set; }
        public string junk { get; set; }
        public string drafts { get; set; }
        public string trash { get; set; }
    }

    /// <summary>
    /// Has the same fields as UserDetails, minus username, address, requirePasswordChange,
    /// addTagsToAddress and mailboxes. Adds existingPassword, disable2fa, disabled and suspended.
    /// </summary>
    public class UserUpdate
    {
        public string name { get; set; }
        public string existingPassword { get; set; }
        public string password { get; set; }
        public bool hashedPassword { get; set; }
        public bool allowUnsafe { get; set; }
        public string[] tags { get; set; }
        public int retention { get; set; }
        public bool uploadSentMessages { get; set; }
        public bool encryptMessages { get; set; }
        public bool encryptForwarded { get; set; }
        public string pubKey { get; set; }
        public object metaData { get; set; }
        public object internalData { get; set; }
        public string language { get; set; }
        public int spamLevel { get; set; }
        public int quota { get; set; }

        public int recipients { get; set; }

        public int forwards { get; set; }

        public int imapMaxUpload { get; set; }
        public int imapMaxDownload { get; set; }
        public int pop3MaxDownload { get; set; }
        public int pop3MaxMessages { get; set; }

        public int imapMaxConnections { get; set; }
        public int receivedMax { get; set; }
        public bool disable2fa { get; set; }
        public string[] disabledScopes { get; set; }
        public bool disabled { get; set; }
        public string[] fromWhitelist { get; set; }
        public bool suspended { get; set; }
        public string sess { get; set; }
        public string ip { get; set; }

        /// <summary>
        /// There are no mailboxes to map.
        /// </summary>
        public UserUpdate Convert(UniMail.Core.Dtos.Requests.User.UserUpdate obj)
        {
            // Every field is copied one to one. The bool and int properties cannot mark a value as
            // not given, so each is carried with whatever it holds, false and 0 included.
            name = obj.name;
            existingPassword = obj.existingPassword;
            password = obj.password;
            hashedPassword = obj.hashedPassword;
            allowUnsafe = obj.allowUnsafe;
            tags = obj.tags;
            retention = obj.retention;
            uploadSentMessages = obj.uploadSentMessages;
            encryptMessages = obj.encryptMessages;
            encryptForwarded = obj.encryptForwarded;
            pubKey = obj.pubKey;
            metaData = obj.metaData;
            internalData = obj.internalData;
            language = obj.language;
            spamLevel = obj.spamLevel;
            quota = obj.quota;
            recipients = obj.recipients;
            forwards = obj.forwards;
            imapMaxUpload = obj.imapMaxUpload;
            imapMaxDownload = obj.imapMaxDownload;
            pop3MaxDownload = obj.pop3MaxDownload;
            pop3MaxMessages = obj.pop3MaxMessages;
            imapMaxConnections = obj.imapMaxConnections;
            receivedMax = obj.receivedMax;
            disable2fa = obj.disable2fa;
            disabledScopes = obj.disabledScopes;
            disabled = obj.disabled;
            fromWhitelist = obj.fromWhitelist;
            suspended = obj.suspended;
            sess = obj.sess;
            ip = obj.ip;
            return this;
        }
    }
}
