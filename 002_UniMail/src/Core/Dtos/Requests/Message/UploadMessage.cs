/*
 * Describes an uploaded message through a raw string field and through structured parts: sender
 * and recipient AddressDetails, subject, text and html bodies, key/value headers, file ids and
 * inline attachments. The submit request and the message responses reuse the AddressDetails,
 * Headers and Attachments classes defined here, so changing them changes those shapes too.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Requests.Message
{

    public class UploadMessage
    {
        public bool unseen { get; set; }
        public bool draft { get; set; }
        public bool flagged { get; set; }
        public string raw { get; set; }
        public AddressDetails from { get; set; }
        public List<AddressDetails> to { get; set; }
        public List<AddressDetails> cc { get; set; }
        public List<AddressDetails> bcc { get; set; }
        public string subject { get; set; }
        public string text { get; set; }
        public string html { get; set; }
        public List<Headers> headers { get; set; }
        public string[] files { get; set; }
        public List<Attachments> attachments { get; set; }
        public object metaData { get; set; }
        public string sess { get; set; }
    }

    /// <summary>
    /// Name/address pair used for from, to, cc and bcc across requests and responses.
    /// </summary>
    public class AddressDetails
    {
        public string name { get; set; }
        public string address { get; set; }
    }

    public class Headers
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// content is a string, so binary attachment data has to be encoded as text before it is set
    /// here.
    /// </summary>
    public class Attachments
    {
        public string content { get; set; }
        public string filename { get; set; }
        public string contentType { get; set; }
        public string cid { get; set; }
    }

}
