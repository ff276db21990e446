/*
 * Upload result whose Message gives the stored message's int id and mailbox, beside error and code
 * strings.
 */
namespace UniMail.Core.Dtos.Responces.Message
{
    public class UploadMessageReponse
    {
        public bool success { get; set; }
        public Message message { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }

    public class Message
    {
        public int id { get; set; }
        public string mailbox { get; set; }
    }

}
