/*
 * Maps the provider's reply to a password reset into the core ResetPassword by copying its five
 * fields one to one. The password and validAfter strings pass through unchanged, and Convert reads
 * only its argument.
 */
namespace UniMailProvider.Responces.User
{
    using System;
    using UniMail.Core.Dtos.Requests.User;

    public class ResetPassword
    {
        public bool success { get; set; }
        public string password { get; set; }
        public string validAfter { get; set; }
        public string error { get; set; }
        public string code { get; set; }

        public UniMail.Core.Dtos.Responces.User.ResetPassword Convert(ResetPassword obj)
        {
            UniMail.Core.Dtos.Responces.User.ResetPassword resetPassword = new UniMail.Core.Dtos.Responces.User.ResetPassword();
            resetPassword.success = obj.success;
            resetPassword.password = obj.password;
            resetPassword.validAfter = obj.validAfter;
            resetPassword.error = obj.error;
            resetPassword.code = obj.code;

            return resetPassword;
        }
    }
}
