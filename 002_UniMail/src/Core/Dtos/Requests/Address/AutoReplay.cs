/*
 * Holds auto-reply settings: a status flag, start and end strings, sender name, subject, and
 * plain-text and HTML bodies.
 */
namespace UniMail.Core.Dtos.Requests.Address
{
    public class AutoReplay
    {
        public bool status { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string name { get; set; }
        public string subject { get; set; }
        public string text { get; set; }
        public string html { get; set; }
    }
}
