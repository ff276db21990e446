/*
 * Response shapes for a single address. AddressInfo types metaData and internalData as small
 * classes holding only an int ValueKind, so other fields in those payloads are ignored when
 * deserializing. AddressInformation keeps both as object and accepts whatever the deserializer
 * produces.
 */
using System;
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Address
{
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

    public class metaD
    {
        public int ValueKind { get; set; }
    }

    public class internalD
    {
        public int ValueKind { get; set; }
    }

    public class AddressInformation
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string user { get; set; }
        public List<string> tags { get; set; }
        public object metaData { get; set; }
        public object internalData { get; set; }
        /// <summary>
        /// main is a string here, whereas AddAddress and AddressList hold it as bool.
        /// </summary>
        public string main { get; set; }
        public string created { get; set; }
        public string code { get; set; }
        public string error { get; set; }

        /// <summary>
        /// Copies each field of source into a new instance and never reads the instance it is
        /// called on. The copy is shallow: the same tags List and metaData objects are shared, so
        /// adding a tag to the copy also changes the source. A null source throws
        /// NullReferenceException.
        /// </summary>
        public AddressInformation Convert(AddressInformation source)
        {
            return new AddressInformation
            {
                success = source.success,
                id = source.id,
                name = source.name,
                address = source.address,
                user = source.user,
                tags = source.tags,
                metaData = source.metaData,
                internalData = source.internalData,
                main = source.main,
                created = source.created,
                code = source.code,
                error = source.error
            };
        }
    }

}
