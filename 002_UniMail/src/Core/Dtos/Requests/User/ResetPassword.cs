/*
 * Reset request holding a validAfter string plus session and IP strings.
 */
namespace UniMail.Core.Dtos.Requests.User
{
    public class ResetPassword
    {
        public string validAfter { get; set; }
        public string sess { get; set; }
        public string ip { get; set; }

    }
}
