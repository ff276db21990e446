/*
 * Mailbox request body holding a path plus hidden and retention settings.
 */
namespace UniMail.Core.Dtos.Requests.MailBox
{
    public class MailBox
    {
        public string path { get; set; }
        public bool hidden { get; set; }
        public int retention { get; set; }
    }
}
