/*
 * Gives the fax server's JSON replies a typed shape to deserialize into; a reply field with no
 * property here is dropped. CS8618 is off because the non-nullable properties are filled by
 * deserializing, not by constructors, so a field missing from a reply stays null.
 */
#pragma warning disable CS8618
// The fax server's reply types, with only the members FaxcoreWebClient reads.
namespace Faxcore
{
    /// <summary>
    /// Shared by the user search and contact replies; hasMorePage tells whether another page can be
    /// fetched.
    /// </summary>
    public class Pagination
    {
        public bool hasMorePage { get; set; }
    }

    //api/upload reply
    public class UploadResponse
    {
        public List<UploadedFile> Data { get; set; }
    }

    public class UploadedFile
    {
        public string Id { get; set; }
        public string FileName { get; set; }
    }

    //api/message/delegate reply
    public class MessageResponse
    {
        public string message { get; set; }
    }

    //api/user/search reply
    public class UserSearch
    {
        public UserSearchData Data { get; set; }
    }

    public class UserSearchData
    {
        public List<UserRecord> Records { get; set; }
        public Pagination Pagination { get; set; }
    }

    public class UserRecord
    {
        public string PreferredAddress { get; set; }
        public string UserName { get; set; }
    }

    //api/mfp/contact reply
    public class ContactResponse
    {
        /// <summary>
        /// Member names follow each reply's own casing: lower case in the contact and address book
        /// replies, Pascal case in the upload and user search replies.
        /// </summary>
        public ContactData data { get; set; }
    }

    public class ContactData
    {
        public List<ContactRecords> records { get; set; }
        public Pagination pagination { get; set; }
    }

    public class ContactRecords
    {
        public string displayName { get; set; }
        public string companyName { get; set; }
        public string address { get; set; }
    }

    //api/mfp/addressbook reply
    public class AddressBookResponse
    {
        public AddressBookData data { get; set; }
    }

    public class AddressBookData
    {
        public List<AddressBookRecord> records { get; set; }
    }

    public class AddressBookRecord
    {
        public int addrBookID { get; set; }
    }
}
