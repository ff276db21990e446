/*
 * Gives API controllers shared helpers: one builds the caller's User from the username and
 * password request headers, and three build failed ActionResponce objects.
 */
using Microsoft.AspNetCore.Mvc;
using UniMail.Data;
using UniMail.Security;

namespace UniMail.WebApis
{
    public abstract class BaseController : ControllerBase
    {
        internal User GetUser()
        {
            // A missing header converts to a null string, so the User can carry null fields;
            // nothing here rejects that, and the provider receives it as is.
            string username = Request.Headers["username"];
            string password = Request.Headers["password"];
            return new User(username, password);
        }

        /// <summary>
        /// Puts the text in error, whereas the two helpers below put fixed text in message, so
        /// clients must read both fields to see why a call failed.
        /// </summary>
        internal ActionResponce CreateErrorMessage(string error)
        {
            return new ActionResponce
            {
                success = false,
                error = error
            };
        }
        internal ActionResponce InvalidAutherization()
        {
            return new ActionResponce
            {
                success = false,
                message = "Invalid Credentials"
            };
        }
        internal ActionResponce ProvideDetials()
        {
            return new ActionResponce
            {
                success = false,
                message = "UserName and Password Required"
            };
        }
    }
}
