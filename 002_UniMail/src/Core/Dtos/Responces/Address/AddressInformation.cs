using System;
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Address
{
    /// <summary>
    /// The ValueKind members in metaD and internalD take the shape of a serialized JsonElement
    /// rather than the server's metadata.
    /// </summary>
    public class AddressInfo
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string address { get; set; }
        public string user { get; set; }
        public List<string> tags { get; set; }
        public string created { get; set; }
        public metaD metaData { get; set; }
        public internalD internalData { get; set; }
        public string error { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Keeps only ValueKind, so the metadata content itself is not read.
    /// </summary>
    public class metaD
    {
        public int ValueKind { get; set; }
    }

    public class internalD
    {
        public int ValueKind { get; set; }
    }

    /// <summary>
    /// Here main is a string, unlike the bool main in AddressList.
    /// </summary>
    public class AddressInformation
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string user { get; set; }
        public List<string> tags { get; set; }
        /// <summary>
        /// Left as object so any metadata shape deserializes, typically into a JsonElement.
        /// </summary>
        public object metaData { get; set; }
        public object internalData { get; set; }
        public string main { get; set; }
        public string created { get; set; }
        public string code { get; set; }
        public string error { get; set; }

        /// <summary>
        /// Copies every field into a new instance; tags and the object fields are shared
        /// references, not deep copies. It ignores this and reads only obj.
        /// </summary>
        public AddressInformation Convert(AddressInformation obj)
        {
            return new AddressInformation
            {
                success = obj.success,
                id = obj.id,
                name = obj.name,
                address = obj.address,
                user = obj.user,
                tags = obj.tags,
                metaData = obj.metaData,
                internalData = obj.internalData,
                main = obj.main,
                created = obj.created,
                code = obj.code,
                error = obj.error
            };
        }
    }

}
