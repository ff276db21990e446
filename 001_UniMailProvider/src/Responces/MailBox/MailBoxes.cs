/*
 * One mailbox entry of the provider's mailbox-list reply; ListMailBoxes.Convert copies all ten of
 * its fields into the core MailBoxes type.
 */
namespace UniMailProvider.Responces.MailBox
{
    public class MailBoxes
    {
        public string id { get; set; }
        public string name { get; set; }
        public string path { get; set; }
        public string specialUse { get; set; }
        public int modifyIndex { get; set; }
        public bool subscribed { get; set; }
        public int retention { get; set; }
        public bool hidden { get; set; }
        public int total { get; set; }
        public int unseen { get; set; }
    }
}
