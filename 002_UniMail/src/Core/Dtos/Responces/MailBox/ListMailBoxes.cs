/*
 * Response shapes for listing mailboxes and for one mailbox's detail. ListMailBoxes wraps
 * MailBoxes entries with success, error and message fields. MailboxInformation describes a single
 * mailbox but has no specialUse or retention field.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.MailBox
{
    public class ListMailBoxes
    {
        public bool success { get; set; }
        public List<MailBoxes> results { get; set; }
        public string error { get; set; }
        public string message { get; set; }
    }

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

    /// <summary>
    /// total and unseen are strings here but ints in MailBoxes. Moving counts between the two needs
    /// a conversion, and a non-numeric string will not parse.
    /// </summary>
    public class MailboxInformation
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string path { get; set; }
        public int modifyIndex { get; set; }
        public bool subscribed { get; set; }
        public bool hidden { get; set; }
        public string total { get; set; }
        public string unseen { get; set; }
        public string error { get; set; }
        public string message { get; set; }
    }
}
