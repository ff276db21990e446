/*
 * Copies an address-creation request from the core DTO into this provider-side type, field by
 * field, and returns the same instance, so a caller can write new AddAddress().Convert(dto).
 */
using System;

namespace UniMailProvider.Requests.Address
{
    public class AddAddress
    {
        public string address { get; set; }
        public string name { get; set; }
        public string[] tags { get; set; }
        public Boolean main { get; set; }
        public Boolean allowWildcard { get; set; }
        public object metaData { get; set; }
        public object internalData { get; set; }

        /// <summary>
        /// The tags array and the metaData and internalData objects are assigned by reference, so
        /// this request shares them with the DTO; a null obj throws before any field is set.
        /// </summary>
        public AddAddress Convert(UniMail.Core.Dtos.Requests.Address.AddAddress obj)
        {
            this.address = obj.address;
            this.name = obj.name;
            this.tags = obj.tags;
            this.main = obj.main;
            this.allowWildcard = obj.allowWildcard;
            this.metaData = obj.metaData;
            this.internalData = obj.internalData;

            return this;
        }
    }
}
