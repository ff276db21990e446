/*
 * Response with success, error and code, plus CRAddress entries that each hold only id, name and
 * address.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Address
{
    public class CRAddresses
    {
        public bool success { get; set; }
        public List<CRAddress> results { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }

    public class CRAddress
    {
        public string id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
    }
}
