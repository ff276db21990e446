/*
 * Message update request with a move target, three flag booleans and an expiry string. Its
 * metadata is typed as the memberless metaData class from Responces.Message.
 */
namespace UniMail.Core.Dtos.Requests.Message
{
    public class UpdateMessage
    {
        public string message { get; set; }
        public string moveTo { get; set; }
        public bool seen { get; set; }
        public bool flagged { get; set; }
        public bool draft { get; set; }
        public string expires { get; set; }
        public UniMail.Core.Dtos.Responces.Message.metaData metaData { get; set; }

    }
}
