/*
 * Maps a page of the provider's user list into the core ListUsers object. Convert copies the
 * paging fields and error, passing both cursors through as untyped objects. It then builds a core
 * UserResults for each entry, rebuilding its nested Quota as a core object. results is always
 * non-null, since both branches below assign the same list, filled or empty. Convert reads only
 * its argument.
 */
namespace UniMailProvider.Responces.User
{
    using System;
    using System.Collections.Generic;
    using UniMail.Core.Dtos.Responces.User;
    using UniMail.Core.Dtos.Requests.User;
    public class ListUsers
    {
        public bool success { get; set; }
        public int total { get; set; }
        public int page { get; set; }
        public object previousCursor { get; set; }
        public object nextCursor { get; set; }
        public List<UserResults> results { get; set; }
        public string error { get; set; }
        public UniMail.Core.Dtos.Responces.User.ListUsers Convert(ListUsers obj)
        {
                      UniMail.Core.Dtos.Responces.User.ListUsers listUsers = new UniMail.Core.Dtos.Responces.User.ListUsers();
            listUsers.success = obj.success;
            // total and page are copied as given, not recomputed from results.
            listUsers.total = obj.total;
            listUsers.page = obj.page;
            // Cursors are untyped object values and are passed on without inspection.
            listUsers.previousCursor = obj.previousCursor;
            listUsers.nextCursor = obj.nextCursor;
            listUsers.error = obj.error;
            List<UniMail.Core.Dtos.Responces.User.UserResults> usersResultsList = new List<UniMail.Core.Dtos.Responces.User.UserResults>();
            // A null or empty result list both give an empty, non-null results list.
            if (obj.results != null && obj.results.Count != 0)
            {
                foreach (var item in obj.results)
                {
                    UniMail.Core.Dtos.Responces.User.UserResults userResults = new UniMail.Core.Dtos.Responces.User.UserResults();
                    userResults.id = item.id;
                    userResults.username = item.username;
                    userResults.name = item.name;
                    userResults.address = item.address;
                    userResults.tags = item.tags;
                    userResults.targets = item.targets;
                    userResults.enabled2fa = item.enabled2fa;
                    // item.quota is dereferenced without a check, so every entry in a non-empty
                    // list needs a quota object.
                    UniMail.Core.Dtos.Responces.User.Quota quota = new UniMail.Core.Dtos.Responces.User.Quota()
                    {
                        allowed = item.quota.allowed,
                        ttl = item.quota.ttl,
                        used = item.quota.used
                    };
                    userResults.quota = quota;
                    userResults.hasPasswordSet = item.hasPasswordSet;
                    userResults.activated = item.activated;
                    userResults.disabled = item.disabled;
                    userResults.suspended = item.suspended;
                    // Entries keep the order of the reply.
                    usersResultsList.Add(userResults);

                }
                listUsers.results = usersResultsList;
            }
            else
            {
                listUsers.results = usersResultsList;
                
            }


            return listUsers;
        }
    }
    /// <summary>
    /// One user in the list reply; Convert copies the identity, tag, target and 2FA fields, the
    /// quota and the four flags hasPasswordSet, activated, disabled and suspended.
    /// </summary>
    public class UserResults
    {
        public string id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public List<string> tags { get; set; }
        public List<string> targets { get; set; }
        /// <summary>
        /// enabled2fa is a list of strings, passed on as is.
        /// </summary>
        public List<string> enabled2fa { get; set; }
        public bool autoreply { get; set; }
        public bool encryptMessages { get; set; }
        public bool encryptForwarded { get; set; }
        public Quota quota { get; set; }
        public bool hasPasswordSet { get; set; }
        public bool activated { get; set; }
        public bool disabled { get; set; }
        public bool suspended { get; set; }
    }
    /// <summary>
    /// Storage quota as the server reports it, in bytes.
    /// </summary>
    public class Quota
    {
        /// <summary>
        /// allowed and used are longs, so values beyond int range fit; ttl is a bool flag, not a
        /// duration.
        /// </summary>
        public long allowed { get; set; }
        public long used { get; set; }
        public bool ttl { get; set; }
    }


}
