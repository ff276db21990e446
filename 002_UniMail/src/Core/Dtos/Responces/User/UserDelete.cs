/*
 * Deletion result with user, deleteAfter and task strings. It also holds Addresses, whose only
 * field is the int deleted.
 */
namespace UniMail.Core.Dtos.Responces.User
{
    public class UserDelete
    {
        public bool success { get; set; }
        public string user { get; set; }
        public Addresses addresses { get; set; }
        public string deleteAfter { get; set; }
        public string task { get; set; }
        public string code { get; set; }
        public string error { get; set; }
    }

    public class Addresses
    {
        public int deleted { get; set; }
    }

}
