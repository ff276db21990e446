/*
 * Submit result. Its Message holds id as a string, unlike the upload response, and adds queueId
 * beside mailbox.
 */
namespace UniMail.Core.Dtos.Responces.SubmitMessage
{
    public class SubmitMessage
    {
        public bool success { get; set; }
        public Message message { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }

    public class Message
    {
        public string mailbox { get; set; }
        public string id { get; set; }
        public string queueId { get; set; }
    }

}
