using UniMail.Core.Dtos;
using System;
using System.Collections.Generic;

namespace UniMailProvider.Responces.Address
{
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
			model.total = obj.total > 0 ? obj.total : obj.results != null ? obj.results.Count : 0;
			model.page = obj.page;
			model.previousCursor = obj.previousCursor;
			model.nextCursor = obj.nextCursor;

			// results is never null on the returned model; a missing list becomes an empty one.
			List<UniMail.Core.Dtos.Responces.Address.AddressList> lr = new List<UniMail.Core.Dtos.Responces.Address.AddressList>();
			if (obj.results != null)
            {
				foreach (var item in obj.results)
				{
					UniMail.Core.Dtos.Responces.Address.AddressList l = new UniMail.Core.Dtos.Responces.Address.AddressList();
					l.id = item.id;
					l.name = item.name;
					l.address = item.address;
					l.user = item.user;
					l.forwarded = item.forwarded;
					l.forwardedDisabled = item.forwardedDisabled;
					l.tags = item.tags;
					l.main = item.main;
					l.created = item.created;
					lr.Add(l);
				}
				model.results = lr;
			}
            else
            {
				model.results = lr;
			}



				return model;
        }
	}

	
	/// <summary>
	/// One entry of a paged address list.
	/// </summary>
	public class AddressList
	{
		public string id { get; set; }
		public string name { get; set; }
		public string address { get; set; }
		public string user { get; set; }
		public bool forwarded { get; set; }
		public bool forwardedDisabled { get; set; }
		/// <summary>
		/// targets is received but not copied by AddressesList.Convert.
		/// </summary>
		public List<string> targets { get; set; }
		public List<string> tags { get; set; }
		public bool main { get; set; }
		public string created { get; set; }
	}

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

			

				// Only ValueKind crosses over from internalData and metaData; when either is null,
				// the core field stays unset.
				if(obj.internalData!=null)
                {
					UniMail.Core.Dtos.Responces.Address.internalD m = new UniMail.Core.Dtos.Responces.Address.internalD();
					m.ValueKind = obj.internalData.ValueKind;
					model.internalData=m;
				}

                if (obj.metaData != null)
                {
					UniMail.Core.Dtos.Responces.Address.metaD m = new UniMail.Core.Dtos.Responces.Address.metaD();
					m.ValueKind = obj.metaData.ValueKind;
					model.metaData = m;
				}

				return model;
        }
	}

	/// <summary>
	/// Holds only a ValueKind number; any other content of metaData in the JSON is not bound here.
	/// </summary>
	public class metaD
    {
		public int ValueKind { get; set; }
    }

	public class internalD
    {
		public int ValueKind { get; set; }
	}

	public class AddressInformation
	{
		public bool success { get; set; }
		public string id { get; set; }
		public string name { get; set; }
		public string address { get; set; }
		public string user { get; set; }
		public List<string> tags { get; set; }
		/// <summary>
		/// metaData and internalData are untyped and passed through by reference as whatever the
		/// deserializer produced.
		/// </summary>
		public object metaData { get; set; }
		public object internalData { get; set; }
		/// <summary>
		/// main is a string here but a bool in AddressList.
		/// </summary>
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
	public class CRAddressesResp 
	{
		public bool success { get; set; }
		public List<CRAddress> results { get; set; }
		public string error { get; set; }
		public string code { get; set; }

		/// <summary>
		/// results on the returned model is never null, since null input yields an empty list; code
		/// and error are copied after the list.
		/// </summary>
		public UniMail.Core.Dtos.Responces.Address.CRAddresses Convert(CRAddressesResp obj)
        {
			UniMail.Core.Dtos.Responces.Address.CRAddresses model = new UniMail.Core.Dtos.Responces.Address.CRAddresses();

			model.success = obj.success;

			List<UniMail.Core.Dtos.Responces.Address.CRAddress> lr = new List<UniMail.Core.Dtos.Responces.Address.CRAddress>();
			if(obj.results!=null)
            {
				foreach (var item in obj.results)
				{
					UniMail.Core.Dtos.Responces.Address.CRAddress l = new UniMail.Core.Dtos.Responces.Address.CRAddress();
					l.id = item.id;
					l.name = item.name;
					l.address = item.address;
					lr.Add(l);
				}
				model.results = lr;
			}
            else
            {
				model.results = lr;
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

			// When limits is present, limits.forwards must also be present, because it is read
			// without a null check.
			if (obj.limits != null)
			{
				UniMail.Core.Dtos.Responces.Address.LimitsFa lem = new UniMail.Core.Dtos.Responces.Address.LimitsFa();

				UniMail.Core.Dtos.Responces.Address.ForwardsFa forw = new UniMail.Core.Dtos.Responces.Address.ForwardsFa();
				forw.used = obj.limits.forwards.used;
				forw.allowed = obj.limits.forwards.allowed;
				forw.ttl = obj.limits.forwards.ttl;

				lem.forwards = forw;

				model.limits = lem;
			}

            // autoreply is a request-namespace type, and it maps into the core request AutoReplay
            // type.
            if (obj.autoreply != null)
            {
				UniMail.Core.Dtos.Requests.Address.AutoReplay autorep = new UniMail.Core.Dtos.Requests.Address.AutoReplay();

				autorep.status = obj.autoreply.status;
				autorep.start = obj.autoreply.start;
				autorep.end = obj.autoreply.end;
				autorep.name = obj.autoreply.name;
				autorep.subject = obj.autoreply.subject;
				autorep.text = obj.autoreply.text;
				autorep.html = obj.autoreply.html;
				model.autoreply = autorep;
			}
			
			model.tags = obj.tags;
			model.created = obj.created;

			// metaData and internalData are always set to new instances and never filled from obj.
			UniMail.Core.Dtos.Requests.Address.metaDataFA me = new UniMail.Core.Dtos.Requests.Address.metaDataFA(); //THIS IS EMPTY!!!!!!
			model.metaData = me;
			UniMail.Core.Dtos.Requests.Address.internalFAData ide = new UniMail.Core.Dtos.Requests.Address.internalFAData(); //THIS IS EMPTY!!!!!!
			model.internalData = ide;
			model.code = obj.code;
			model.error = obj.error;
			return model;
        }
	}

	public class LimitsFa
	{
		public ForwardsFa forwards { get; set; }
	}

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
		/// Lower-case convert, unlike the other mappers, so callers must use this exact name.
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
