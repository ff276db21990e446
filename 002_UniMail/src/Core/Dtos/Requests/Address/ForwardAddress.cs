/*
 * Request body for a forwarded address. internalFAData and metaDataFA have no members, so their
 * instances serialize as empty objects and carry no data. The response side reuses both classes.
 */
namespace UniMail.Core.Dtos.Requests.Address
{
    public class ForwardAddress
    {
        public string address { get; set; }
        public string name { get; set; }
        public int forwards { get; set; }
        public bool allowWildcard { get; set; }
        public string[] tags { get; set; }
        public metaDataFA metaData { get; set; }
        public internalFAData internalData { get; set; }
        public AutoReplay autoreply { get; set; }


    }

    public class internalFAData
    {

    }

    public class metaDataFA
    {


    }






}
