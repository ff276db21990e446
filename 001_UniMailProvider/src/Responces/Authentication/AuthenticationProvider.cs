using System;
using System.Collections.Generic;

namespace UniMailProvider.Responces.Authentication
{ 
	/// <summary>
	/// Login result from the mail server, converted into the core authentication response.
	/// </summary>
	internal class AuthenticateUserResponce
	{
    
            public bool success { get; set; }
            public string id { get; set; }
            public string username { get; set; }
            public string scope { get; set; }
            /// <summary>
            /// require2fa is a list, and the same list instance is handed to the core model, not a
            /// copy.
            /// </summary>
            public List<string> require2fa { get; set; }
            public bool requirePasswordChange { get; set; }
            public string token { get; set; }
            public string error { get; set; }
            public string code { get; set; }

		/// <summary>
		/// Reads only from Obj; the instance it is called on is ignored. Obj must not be null.
		/// </summary>
		public UniMail.Core.Dtos.Responces.Authentication.AuthenticateUserResponce Convert(AuthenticateUserResponce Obj)
        {
			UniMail.Core.Dtos.Responces.Authentication.AuthenticateUserResponce re = new UniMail.Core.Dtos.Responces.Authentication.AuthenticateUserResponce();
			re.success = Obj.success;
			re.id = Obj.id;
			re.username = Obj.username;
			re.scope = Obj.scope;
			re.require2fa = Obj.require2fa;
			re.requirePasswordChange = Obj.requirePasswordChange;
			re.token = Obj.token;
			re.code = Obj.code;
			re.error = Obj.error;
			return re;
        }
    
}

	internal class Class1
	{
	}
}
