/*
 * Reset result holding password and validAfter strings, or an error and code.
 */
namespace UniMail.Core.Dtos.Responces.User
{
    public class ResetPassword
    {
        public bool success { get; set; }
        public string password { get; set; }
        public string validAfter { get; set; }
        public string error { get; set; }
        public string code { get; set; }
    }

}
