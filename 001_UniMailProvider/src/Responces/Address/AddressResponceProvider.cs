/*
 * Turns provider-side address replies into the UniMail.Core response DTOs. Unlike the request
 * mappers, each Convert here reads from its obj argument and returns a new core object, so the
 * instance it is called on is not used. Result lists are rebuilt entry by entry, and a null list
 * becomes an empty one. Nested objects are mapped only when present: internal and meta data in
 * AddressInfo, limits and autoreply in ForwardAddressInformation. Plain string lists such as tags
 * and targets are handed over by reference.
 */
using UniMail.Core.Dtos;
using System;
using System.Collections.Generic;

namespace UniMailProvider.Responces.Address
{
	/// <summary>
	/// A page of address entries with page number, total and cursor values.
	/// </summary>
	public class AddressesList  
	{
		public bool success { get; set; }
		public int total { get; set; }
		public int page { get; set; }
		public object previousCursor { get; set; }
		public object nextCursor { get; set; }
		public List<AddressList> results { get; set; }

		/// <summary>
		/// total is the server's overall total; a reply without one (a user's own addresses) counts
		/// its results.
		/// </summary>
		public UniMail.Core.Dtos.Responces.Address.AddressesList Convert(UniMailProvider.Responces.Address.AddressesList obj)
        {
			UniMail.Core.Dtos.Responces.Address.AddressesList model = new UniMail.Core.Dtos.Responces.Address.AddressesList();
			model.success = obj.success;
			// Example: total 12 gives 12; total 0 with 3 results gives 3; total 0 with null
			// results gives 0. A negative total also falls back to the count.
			model.total = obj.total > 0 ? obj.total : obj.results != null ? obj.results.Count : 0;
			model.page = obj.page;
			// The cursors are object-typed and handed over as-is, so whatever deserialization
			// produced reaches the core DTO unchanged.
			model.previousCursor = obj.previousCursor;
			model.nextCursor = obj.nextCursor;

			List<UniMail.Core.Dtos.Responces.Address.AddressList> resultList = new List<UniMail.Core.Dtos.Responces.Address.AddressList>();
			if (obj.results != null)
            {
				// Entries keep their order, each copied into a new core AddressList; an empty
				// results list gives an empty list, the same as null.
				foreach (var item in obj.results)
				{
					UniMail.Core.Dtos.Responces.Address.AddressList entry = new UniMail.Core.Dtos.Responces.Address.AddressList();
					entry.id = item.id;
					entry.name = item.name;
					entry.address = item.address;
					entry.user = item.user;
					entry.forwarded = item.forwarded;
					entry.forwardedDisabled = item.forwardedDisabled;
					entry.tags = item.tags;
					entry.main = item.main;
					entry.created = item.created;
					resultList.Add(entry);
				}
				model.results = resultList;
			}
            else
            {
				model.results = resultList;
			}



				return model;
        }
	}

	
	/// <summary>
	/// One address entry in a list reply: its owner, forwarding flags, tags, main flag and creation
	/// time.
	/// </summary>
	public class AddressList
	{
		public string id { get; set; }
		public string name { get; set; }
		public string address { get; set; }
		public string user { get; set; }
		public bool forwarded { get; set; }
		public bool forwardedDisabled { get; set; }
		public List<string> targets { get; set; }
		public List<string> tags { get; set; }
		public bool main { get; set; }
		public string created { get; set; }
	}

	/// <summary>
	/// A single-address reply that can carry data or the error, code and message fields; Convert
	/// copies both groups whatever success holds.
	/// </summary>
	public class AddressInfo
	{
		public bool success { get; set; }
		public string id { get; set; }
		public string address { get; set; }
		public string user { get; set; }
		public List<string> tags { get; set; }
		public string created { get; set; }
		public metaD metaData { get; set; }
		public internalD internalData { get; set; }
		public string error { get; set; }
		public string code { get; set; }
		public string message { get; set; }

		public UniMail.Core.Dtos.Responces.Address.AddressInfo Convert(UniMailProvider.Responces.Address.AddressInfo obj)
        {
			UniMail.Core.Dtos.Responces.Address.AddressInfo model = new UniMail.Core.Dtos.Responces.Address.AddressInfo();
			model.success = obj.success;
			model.id = obj.id;
			model.address = obj.address;
			model.user = obj.user;
			model.tags = obj.tags;
			model.created = obj.created;
			model.error = obj.error;
			model.code = obj.code;
			model.message = obj.message;

			

				// internalData and metaData are rebuilt only when present, and only their
				// ValueKind number moves across. A null source leaves the model's property as the
				// fresh core object has it.
				if(obj.internalData!=null)
                {
					UniMail.Core.Dtos.Responces.Address.internalD internalData = new UniMail.Core.Dtos.Responces.Address.internalD();
					internalData.ValueKind = obj.internalData.ValueKind;
					model.internalData=internalData;
				}

                if (obj.metaData != null)
                {
					UniMail.Core.Dtos.Responces.Address.metaD metaData = new UniMail.Core.Dtos.Responces.Address.metaD();
					metaData.ValueKind = obj.metaData.ValueKind;
					model.metaData = metaData;
				}

				return model;
        }
	}

	/// <summary>
	/// Holds only a ValueKind integer; no other part of the meta data is kept in this shape.
	/// </summary>
	public class metaD
    {
		public int ValueKind { get; set; }
    }

	public class internalD
    {
		public int ValueKind { get; set; }
	}

	/// <summary>
	/// Unlike AddressInfo, metaData and internalData are object-typed and passed through unchanged,
	/// and main is a string here.
	/// </summary>
	public class AddressInformation
	{
		public bool success { get; set; }
		public string id { get; set; }
		public string name { get; set; }
		public string address { get; set; }
		public string user { get; set; }
		public List<string> tags { get; set; }
		public object metaData { get; set; }
		public object internalData { get; set; }
		public string main { get; set; }
		public string created { get; set; }
		public string code { get; set; }
		public string error { get; set; }

		public UniMail.Core.Dtos.Responces.Address.AddressInformation Convert(UniMailProvider.Responces.Address.AddressInformation obj)
        {
			UniMail.Core.Dtos.Responces.Address.AddressInformation model = new UniMail.Core.Dtos.Responces.Address.AddressInformation();
			model.success = obj.success;
			model.id = obj.id;
			model.name = obj.name;
			model.address = obj.address;
			model.user = obj.user;
			model.tags = obj.tags;
			model.metaData = obj.metaData;
			model.internalData = obj.internalData;
			model.main = obj.main;
			model.created = obj.created;
			model.code = obj.code;
			model.error = obj.error;
			return model;
        }
	}
	/// <summary>
	/// Reply with a list of id, name and address entries; a null results list becomes an empty list
	/// in the core DTO.
	/// </summary>
	public class CRAddressesResp 
	{
		public bool success { get; set; }
		public List<CRAddress> results { get; set; }
		public string error { get; set; }
		public string code { get; set; }

		public UniMail.Core.Dtos.Responces.Address.CRAddresses Convert(CRAddressesResp obj)
        {
			UniMail.Core.Dtos.Responces.Address.CRAddresses model = new UniMail.Core.Dtos.Responces.Address.CRAddresses();

			model.success = obj.success;

			List<UniMail.Core.Dtos.Responces.Address.CRAddress> resultList = new List<UniMail.Core.Dtos.Responces.Address.CRAddress>();
			if(obj.results!=null)
            {
				foreach (var item in obj.results)
				{
					UniMail.Core.Dtos.Responces.Address.CRAddress entry = new UniMail.Core.Dtos.Responces.Address.CRAddress();
					entry.id = item.id;
					entry.name = item.name;
					entry.address = item.address;
					resultList.Add(entry);
				}
				model.results = resultList;
			}
            else
            {
				model.results = resultList;
			}

			model.code = obj.code;
			model.error = obj.error;
			return model;
        }
	}

	public class CRAddress
	{
		public string id { get; set; }
		public string name { get; set; }
		public string address { get; set; }
	}
	/// <summary>
	/// autoreply, internalData and metaData use the request-side Address types rather than
	/// response-side ones.
	/// </summary>
	public class ForwardAddressInformation
	{
		public bool success { get; set; }
		public string id { get; set; }
		public string address { get; set; }
		public string name { get; set; }
		public List<string> targets { get; set; }
		public LimitsFa limits { get; set; }
		public UniMailProvider.Requests.Address.AutoReplay autoreply { get; set; }
		public List<string> tags { get; set; }
		public string created { get; set; }
		public UniMailProvider.Requests.Address.internalFAData internalData { get; set; }
		public UniMailProvider.Requests.Address.metaDataFA metaData { get; set; }
		public string code { get; set; }
		public string error { get; set; }

		public UniMail.Core.Dtos.Responces.Address.ForwardAddressInformation Convert(UniMailProvider.Responces.Address.ForwardAddressInformation obj)
        {
			UniMail.Core.Dtos.Responces.Address.ForwardAddressInformation model = new UniMail.Core.Dtos.Responces.Address.ForwardAddressInformation();
			model.success = obj.success;
			model.id = obj.id;
			model.address = obj.address;
			model.name = obj.name;
			model.targets = obj.targets;

			// limits is mapped only when present, but obj.limits.forwards is read without a check,
			// so a limits object with null forwards throws NullReferenceException.
			if (obj.limits != null)
			{
				UniMail.Core.Dtos.Responces.Address.LimitsFa limits = new UniMail.Core.Dtos.Responces.Address.LimitsFa();

				UniMail.Core.Dtos.Responces.Address.ForwardsFa forwards = new UniMail.Core.Dtos.Responces.Address.ForwardsFa();
				forwards.used = obj.limits.forwards.used;
				forwards.allowed = obj.limits.forwards.allowed;
				forwards.ttl = obj.limits.forwards.ttl;

				limits.forwards = forwards;

				model.limits = limits;
			}

            // The autoreply is copied field by field into the core request-side AutoReplay type; a
            // null autoreply leaves model.autoreply as the new model has it.
            if (obj.autoreply != null)
            {
				UniMail.Core.Dtos.Requests.Address.AutoReplay autoReply = new UniMail.Core.Dtos.Requests.Address.AutoReplay();

				autoReply.status = obj.autoreply.status;
				autoReply.start = obj.autoreply.start;
				autoReply.end = obj.autoreply.end;
				autoReply.name = obj.autoreply.name;
				autoReply.subject = obj.autoreply.subject;
				autoReply.text = obj.autoreply.text;
				autoReply.html = obj.autoreply.html;
				model.autoreply = autoReply;
			}
			
			model.tags = obj.tags;
			model.created = obj.created;

			model.metaData = new UniMail.Core.Dtos.Requests.Address.metaDataFA(); //THIS IS EMPTY!!!!!!
			model.internalData = new UniMail.Core.Dtos.Requests.Address.internalFAData(); //THIS IS EMPTY!!!!!!
			model.code = obj.code;
			model.error = obj.error;
			return model;
        }
	}

	public class LimitsFa
	{
		public ForwardsFa forwards { get; set; }
	}

	/// <summary>
	/// ttl is a bool here, not a duration; used, allowed and ttl are copied one by one by
	/// ForwardAddressInformation.Convert.
	/// </summary>
	public class ForwardsFa
	{
		public int allowed { get; set; }
		public int used { get; set; }
		public bool ttl { get; set; }
	}

	public class RenameDomain
	{
		public bool success { get; set; }
		public int modifiedAddresses { get; set; }
		public int modifiedUsers { get; set; }
		public int modifiedDkim { get; set; }
		public int modifiedAliases { get; set; }
		public string error { get; set; }
		public string code { get; set; }

		/// <summary>
		/// Named convert in lower case, unlike the other mappers, so callers must use that exact
		/// name; all counts and the error fields are copied as given.
		/// </summary>
		public UniMail.Core.Dtos.Responces.Address.RenameDomain convert(UniMailProvider.Responces.Address.RenameDomain obj)
        {
			UniMail.Core.Dtos.Responces.Address.RenameDomain model = new UniMail.Core.Dtos.Responces.Address.RenameDomain();
			model.success = obj.success;
			model.modifiedAddresses = obj.modifiedAddresses;
			model.modifiedUsers = obj.modifiedUsers;
			model.modifiedDkim = obj.modifiedDkim;
			model.modifiedAliases = obj.modifiedAliases;
			model.code = obj.code;
			model.error = obj.error;
			return model;
        }
	}

}
