using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Address
{
    /// <summary>
    /// Paged address list; previousCursor is bool and nextCursor a string.
    /// </summary>
    public class AddressesList
    {
        public bool success { get; set; }
        public int total { get; set; }
        public int page { get; set; }
        public bool previousCursor { get; set; }
        public string nextCursor { get; set; }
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
        /// <summary>
        /// True for the user's main address.
        /// </summary>
        public bool main { get; set; }
        public string created { get; set; }
    }
}
