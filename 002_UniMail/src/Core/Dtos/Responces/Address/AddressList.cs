/*
 * Paged address listing. AddressesList wraps page, total and cursor values around AddressList
 * entries. Each entry describes one address with its owner, forwarding state, targets, tags, main
 * flag and creation time.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Address
{
    /// <summary>
    /// Paged address list; each cursor is false or the server's cursor string.
    /// </summary>
    public class AddressesList
    {
        public bool success { get; set; }
        public int total { get; set; }
        public int page { get; set; }
        /// <summary>
        /// Held as object, so code reading it must test the runtime type before treating it as a
        /// cursor string.
        /// </summary>
        public object previousCursor { get; set; }
        public object nextCursor { get; set; }
        public List<AddressList> results { get; set; }
        public string error { get; set; }
    }

    public class AddressList
    {
        public string id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string user { get; set; }
        public bool forwarded { get; set; }
        public bool forwardedDisabled { get; set; }
        public List<string> targets { get; set; }
        public List<string> tags { get; set; }
        public bool main { get; set; }
        public string created { get; set; }
    }
}
