/*
 * Paged user listing. ListUsers wraps UserResults entries, each summarizing a user's identity,
 * tags, forwarding targets, enabled2fa list, encryption flags, storage quota and account state.
 * The Quota class defined here is also the type of every limit in UserInformation.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.User
{
    /// <summary>
    /// Paged list of users; each cursor is false or the server's cursor string, as in the other
    /// lists.
    /// </summary>
    public class ListUsers
    {
        public bool success { get; set; }
        public int total { get; set; }
        public int page { get; set; }
        public object previousCursor { get; set; }
        public object nextCursor { get; set; }
        public List<UserResults> results { get; set; }
        public string error { get; set; }
    }

    public class UserResults
    {
        public string id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public List<string> tags { get; set; }
        public List<string> targets { get; set; }
        public List<string> enabled2fa { get; set; }
        /// <summary>
        /// autoreply is only a bool in this summary.
        /// </summary>
        public bool autoreply { get; set; }
        public bool encryptMessages { get; set; }
        public bool encryptForwarded { get; set; }
        public Quota quota { get; set; }
        public bool hasPasswordSet { get; set; }
        public bool activated { get; set; }
        public bool disabled { get; set; }
        public bool suspended { get; set; }
    }

    /// <summary>
    /// allowed and used are long, so values beyond 2,147,483,647 fit here. The int quota fields in
    /// UserDetails and UserUpdate cannot hold such values.
    /// </summary>
    public class Quota
    {
        public long allowed { get; set; }
        public long used { get; set; }
        public bool ttl { get; set; }
    }
}
