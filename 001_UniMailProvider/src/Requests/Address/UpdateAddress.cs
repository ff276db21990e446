/*
 * Mirrors the address-update DTO: Convert copies all six values and returns this, sharing the tags
 * array and data objects with the source. Unlike AddAddress, it has no allowWildcard.
 */
using System;

namespace UniMailProvider.Requests.Address
{
    public class UpdateAddress
    {
        public string address { get; set; }
        public string name { get; set; }
        public string[] tags { get; set; }
        public Boolean main { get; set; }
        public object metaData { get; set; }
        public object internalData { get; set; }

        public UpdateAddress Convert(UniMail.Core.Dtos.Requests.Address.UpdateAddress obj)
        {
            this.address = obj.address;
            this.name = obj.name;
            this.tags = obj.tags;
            this.main = obj.main;
            this.metaData = obj.metaData;
            this.internalData = obj.internalData;

            return this;
        }
    }
}
