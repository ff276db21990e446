/*
 * Copies a username, a password and a token flag from the core authentication DTO into this
 * request object; Convert returns the same instance so calls can be chained.
 */
using System;

namespace UniMailProvider.Requests.Authentication
{
    public class Authentication
    {
        public string username { get; set; }
        public string password { get; set; }
        public Boolean token { get; set; }
        public Authentication Convert(UniMail.Core.Dtos.Requests.Authentication.Authentication obj)
        {
            this.username = obj.username;
            this.password = obj.password;
            this.token = obj.token;

            return this;
        }
    }
}
