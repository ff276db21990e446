/*
 * Carries the fields for adding an address as settable properties. metaData and internalData are
 * typed object, so any serializable value fits.
 */
namespace UniMail.Core.Dtos.Requests.Address
{
    public class AddAddress
    {
        public string address { get; set; }
        public string name { get; set; }
        public string[] tags { get; set; }
        public bool main { get; set; }
        public bool allowWildcard { get; set; }
        public object metaData { get; set; }
        public object internalData { get; set; }
    }
}
