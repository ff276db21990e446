/*
 * Authentication response with the user id, scope, the require2fa list, a password-change flag and
 * a token string. Its fields are exactly those of Responces.Authentication.Authentication.
 */
using System.Collections.Generic;

namespace UniMail.Core.Dtos.Responces.Authentication
{
    public class AuthenticateUserResponce
    {
        public bool success { get; set; }
        public string id { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string scope { get; set; }
        public List<string> require2fa { get; set; }
        public bool requirePasswordChange { get; set; }
        public string token { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }
}
