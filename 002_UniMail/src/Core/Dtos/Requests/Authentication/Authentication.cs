/*
 * Login request body with username, password and a boolean token flag.
 */
namespace UniMail.Core.Dtos.Requests.Authentication
{
    public class Authentication
    {
        public string username { get; set; }
        public string password { get; set; }
        public bool token { get; set; }
    }
}
