/*
 * Carries a mailbox path, a hidden flag and a retention number, which Convert copies from the core
 * DTO before returning this instance.
 */
using System;

namespace UniMailProvider.Requests.MailBox
{
    public class MailBox
    {
        public string path { get; set; }
        public Boolean hidden { get; set; }
        public int retention { get; set; }

        public MailBox Convert(UniMail.Core.Dtos.Requests.MailBox.MailBox obj)
        {
            this.path = obj.path;
            this.hidden = obj.hidden;
            this.retention = obj.retention;

            return this;
        }
    }
}
