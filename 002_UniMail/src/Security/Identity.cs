/*
 * Pairs a token with a user id, both fixed at construction. The token is read only through
 * GetToken.
 */
namespace UniMail.Security
{
    public class Identity
    {
        private readonly string _token = string.Empty;

        public Identity(string token,string userId)
        {
            _token = token;
            UserId = userId;
        }
        public string UserId { get; }

        public string GetToken()
        {
            return _token;
        }
    }

}
