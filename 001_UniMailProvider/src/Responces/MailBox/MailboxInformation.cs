/*
 * Maps one mailbox reply from the provider into the UniMail.Core MailboxInformation DTO field by
 * field. It builds a new object from the obj argument, not from the instance Convert is called on.
 */
using Newtonsoft.Json;
using UniMail.Core.Dtos;
using System;

namespace UniMailProvider.Responces.MailBox
{
	public class MailboxInformation 
	{
		public bool success { get; set; }
		public string id { get; set; }
		public string name { get; set; }
		public string path { get; set; }
		public int modifyIndex { get; set; }
		public bool subscribed { get; set; }
		public bool hidden { get; set; }
		/// <summary>
		/// total and unseen are strings here, unlike the int modifyIndex, and are passed on without
		/// parsing.
		/// </summary>
		public string total{get;set;}
		public string unseen{get;set;}
		public string error { get; set; }
		public string message { get; set; }

		public UniMail.Core.Dtos.Responces.MailBox.MailboxInformation Convert(MailboxInformation obj)
        {
			UniMail.Core.Dtos.Responces.MailBox.MailboxInformation model=new UniMail.Core.Dtos.Responces.MailBox.MailboxInformation();
			model.success = obj.success;
			model.id = obj.id;
			model.name = obj.name;
			model.path = obj.path;
			model.modifyIndex = obj.modifyIndex;
			model.subscribed = obj.subscribed;
			model.hidden = obj.hidden;
			model.total = obj.total;
			model.unseen = obj.unseen;
			model.error = obj.error;
			model.message = obj.message;
			return model;
        }
	}
}
