/*
 * Immutable pair of user name and password, both set once by the constructor.
 */
namespace UniMail.Security
{
    public class User
    {
        public User(string userName,string passWord)
        {
            UserName = userName;
            Password = passWord;
        }
        public string UserName { get; }
        public string Password { get; }
    }
}
