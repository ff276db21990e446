/*
 * Shapes a mailbox-list response as a success flag, an error string and a list of MailBoxes
 * entries. Each entry holds a mailbox's id, name, path, specialUse, modifyIndex, subscribed and
 * hidden flags, retention, and total and unseen counts.
 */
using System;
using System.Collections.Generic;

namespace UniMail.Providers.UniMailProvider.Requests.MailBox
{
    public class ListMailBoxes
    {
        public Boolean success { get; set; }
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
        public Boolean subscribed { get; set; }
        public int retention { get; set; }
        public Boolean hidden { get; set; }
        public int total { get; set; }
        public int unseen { get; set; }
    }
}
