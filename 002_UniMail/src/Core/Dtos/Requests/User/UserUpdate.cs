/*
 * Body for updating a user: profile fields, existingPassword beside the new password, encryption
 * settings, limits, and the account-state flags disable2fa, disabled and suspended. It repeats
 * most UserDetails fields but has no username, address, requirePasswordChange, addTagsToAddress or
 * mailboxes.
 */
namespace UniMail.Core.Dtos.Requests.User
{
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
        public object internalData{ get; set; }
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
        /// <summary>
        /// These bools are non-nullable, so each instance always holds a value, and an unset one is
        /// false.
        /// </summary>
        public bool disable2fa { get; set; }
        public string[] disabledScopes { get; set; }
        public bool disabled { get; set; }
        public string[] fromWhitelist { get; set; }
        public bool suspended { get; set; }
        public string sess { get; set; }
        public string ip { get; set; }




    }
}
