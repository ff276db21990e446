/*
 * Holds one message attachment's content, file name, content type and cid, all as strings.
 */
namespace UniMailProvider.Requests.Message
{
    public class Attachments
    {
        public string content { get; set; }
        public string filename { get; set; }
        public string contentType { get; set; }

        public string cid { get; set; }
    }
}
