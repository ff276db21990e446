/*
 * Maps the provider's reply to a user deletion into the core UserDelete. Convert copies the scalar
 * fields, keeping deleteAfter and task as plain strings. It rebuilds the nested Addresses count
 * only when the reply includes it; otherwise addresses stays unset.
 */
using System;

namespace UniMailProvider.Responces.User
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
        public UniMail.Core.Dtos.Responces.User.UserDelete Convert(UserDelete obj)
        {
            UniMail.Core.Dtos.Responces.User.UserDelete userDelete = new UniMail.Core.Dtos.Responces.User.UserDelete();
            userDelete.success = obj.success;
            userDelete.user = obj.user;
            if (obj.addresses != null)
            {
                UniMail.Core.Dtos.Responces.User.Addresses addresses = new UniMail.Core.Dtos.Responces.User.Addresses()
                {
                    deleted = obj.addresses.deleted
                };
                userDelete.addresses = addresses;
            }
            userDelete.deleteAfter = obj.deleteAfter;
            userDelete.task = obj.task;
            userDelete.code = obj.code;
            userDelete.error = obj.error;
            return userDelete;
        }

    }
    public class Addresses
    {
        /// <summary>
        /// A count of addresses, copied into the core Addresses as the same integer.
        /// </summary>
        public int deleted { get; set; }
    }

}
