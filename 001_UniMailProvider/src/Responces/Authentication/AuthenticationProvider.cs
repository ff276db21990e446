/*
 * Maps the provider's authentication reply into the UniMail.Core AuthenticateUserResponce DTO,
 * copying the success flag, user identity, scope, second-factor list, password-change flag, token
 * and error fields one to one.
 */
using System;
using System.Collections.Generic;

namespace UniMailProvider.Responces.Authentication
{ 
	/// <summary>
	/// Internal, so only code in this assembly can create it or call Convert.
	/// </summary>
	internal class AuthenticateUserResponce
	{
    
            public bool success { get; set; }
            public string id { get; set; }
            public string username { get; set; }
            public string scope { get; set; }
            public List<string> require2fa { get; set; }
            public bool requirePasswordChange { get; set; }
            public string token { get; set; }
            public string error { get; set; }
            public string code { get; set; }

		/// <summary>
		/// Reads only from obj; the instance it is called on is ignored. obj must not be null.
		/// </summary>
		public UniMail.Core.Dtos.Responces.Authentication.AuthenticateUserResponce Convert(AuthenticateUserResponce obj)
        {
			UniMail.Core.Dtos.Responces.Authentication.AuthenticateUserResponce model = new UniMail.Core.Dtos.Responces.Authentication.AuthenticateUserResponce();
			model.success = obj.success;
			model.id = obj.id;
			model.username = obj.username;
			model.scope = obj.scope;
			// require2fa is handed over as the same list object, not a copy.
			model.require2fa = obj.require2fa;
			model.requirePasswordChange = obj.requirePasswordChange;
			model.token = obj.token;
			model.code = obj.code;
			model.error = obj.error;
			return model;
        }
    
}

	internal class Class1
	{
	}
}
