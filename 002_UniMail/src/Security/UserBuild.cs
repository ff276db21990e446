/*
 * Mutable holder for user name, user id and token strings.
 */
namespace UniMail.Security
{
    public class UserBuild
    {
        public string UserName { get; set; }
        public string UserId { get; set; }
        public string Token { get; set; }
    }
}
