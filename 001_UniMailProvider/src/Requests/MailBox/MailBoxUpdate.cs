/*
 * Works like MailBox with an added subscribed flag: Convert copies path, hidden, retention and
 * subscribed from the update DTO into this instance and returns it.
 */
using System;

namespace UniMailProvider.Requests.MailBox
{
    public class MailBoxUpdate
    {
        public string path { get; set; }
        public Boolean hidden { get; set; }
        public int retention { get; set; }
        public Boolean subscribed { get; set; }

        public MailBoxUpdate Convert(UniMail.Core.Dtos.Requests.MailBox.MailBoxUpdate obj)
        {
            this.path = obj.path;
            this.hidden = obj.hidden;
            this.retention = obj.retention;
            this.subscribed = obj.subscribed;
            
            return this;
        }
    }
}
