/*
 * Mailbox listing shape kept under the Requests namespace: a success flag, an error string and
 * per-mailbox entries with counters. It matches the same-named Responces classes field for field,
 * except that this wrapper has no message field.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Requests.MailBox
{
    public class ListMailBoxes
    {
        public bool success { get; set; }
        public List<MailBoxes> results { get; set; }
        public string error { get; set; }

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
}
