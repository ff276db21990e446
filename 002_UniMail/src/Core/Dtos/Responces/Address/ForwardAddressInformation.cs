/*
 * Response for one forwarded address: targets, a forward limit, autoreply, tags and creation time.
 * It reuses the memberless internalFAData and metaDataFA from the request side, so those two
 * fields hold no server data.
 */
using System.Collections.Generic;
using UniMail.Core.Dtos.Requests.Address;

namespace UniMail.Core.Dtos.Responces.Address
{
    public class ForwardAddressInformation
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string address { get; set; }
        public string name { get; set; }
        public List<string> targets { get; set; }
        public LimitsFa limits { get; set; }
        public AutoReplay autoreply { get; set; }
        public List<string> tags { get; set; }
        public string created { get; set; }
        public internalFAData internalData { get; set; }
        public metaDataFA metaData { get; set; }
        public string code { get; set; }
        public string error { get; set; }
    }

    /// <summary>
    /// Nests one forwards counter: allowed and used ints plus a bool ttl. The user responses use
    /// the long-based Quota for the same kind of counter.
    /// </summary>
    public class LimitsFa
    {
        public ForwardsFa forwards { get; set; }
    }

    public class ForwardsFa
    {
        public int allowed { get; set; }
        public int used { get; set; }
        public bool ttl { get; set; }
    }
}
