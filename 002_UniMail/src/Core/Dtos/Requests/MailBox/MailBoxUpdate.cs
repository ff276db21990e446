/*
 * Holds the same path, hidden and retention fields as MailBox, plus subscribed.
 */
namespace UniMail.Core.Dtos.Requests.MailBox
{
    public class MailBoxUpdate
    {
        public string path { get; set; }
        public bool hidden { get; set; }
        public int retention { get; set; }
        public bool subscribed { get; set; }
    }
}
