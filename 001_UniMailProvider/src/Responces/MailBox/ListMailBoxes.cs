/*
 * Maps the provider's mailbox-list reply into the core ListMailBoxes object. Convert builds a
 * fresh core object and copies the status fields. Only when the reply holds at least one mailbox
 * does it copy each MailBoxes entry, field by field and in reply order, into a new core list.
 * Convert reads only its argument and never the instance it is called on.
 */
namespace UniMailProvider.Responces.MailBox
{
    using System;
    using System.Collections.Generic;
    using UniMail.Core.Dtos.Responces.MailBox;

    public class ListMailBoxes
    {
        public bool success { get; set; }
        public List<MailBoxes> results { get; set; }
        public string error { get; set; }
        public string message { get; set; }

        /// <summary>
        /// A null or empty result leaves results null; error and message are always kept.
        /// </summary>
        public UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes Convert(ListMailBoxes obj)
        {
            // Core types are written fully qualified because the provider's own ListMailBoxes and
            // MailBoxes in this namespace take precedence over the using directive.
            UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes listMailBoxes = new UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes();
            listMailBoxes.success = obj.success;
            listMailBoxes.error = obj.error;
            listMailBoxes.message = obj.message;
            // A zero-count list is handled like a missing one, so the loop only runs when there is
            // at least one mailbox to copy.
            if (obj.results != null && obj.results.Count != 0)
            {
                List<UniMail.Core.Dtos.Responces.MailBox.MailBoxes> mailBoxResultList = new List<UniMail.Core.Dtos.Responces.MailBox.MailBoxes>();
                foreach (var item in obj.results)
                {
                    UniMail.Core.Dtos.Responces.MailBox.MailBoxes mailBoxes = new UniMail.Core.Dtos.Responces.MailBox.MailBoxes();
                    mailBoxes.id = item.id;
                    mailBoxes.name = item.name;
                    mailBoxes.path = item.path;
                    mailBoxes.specialUse = item.specialUse;
                    mailBoxes.modifyIndex = item.modifyIndex;
                    mailBoxes.subscribed = item.subscribed;
                    mailBoxes.retention = item.retention;
                    mailBoxes.hidden = item.hidden;
                    mailBoxes.total = item.total;
                    mailBoxes.unseen = item.unseen;
                    mailBoxResultList.Add(mailBoxes);

                }
                listMailBoxes.results = mailBoxResultList;


            }
            return listMailBoxes;
        }
    }
}
