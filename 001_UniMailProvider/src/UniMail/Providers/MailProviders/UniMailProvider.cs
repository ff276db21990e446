/*
 * Adapts the application's mail operations to a remote mail server's REST API. Each public method
 * checks the ids it needs, turns the caller's User into a SelectRequest through _GetRequest,
 * converts the core request DTO into the provider's wire type, builds a request from a relative
 * path and HTTP method, runs it with ApiHelper.Execute and converts the reply back into a core
 * DTO. Name-based overloads first resolve a mailbox name to its id through GetMailbox. Sign-ins
 * are kept in a static, lock-guarded cache shared by every instance, with passwords held as keyed
 * HMAC hashes.
 */
using System;
using System.Linq;
using UniMail.Core;
using UniMail.Core.Enums;
using UniMail.Data;
using UniMail.Helpers.Api.Requests;
using UniMail.Providers.MailProviders;
using UniMail.Security;
using Ellano.Dependency;
using UniMail.Helpers;
using UniMail.Core.Dtos.Requests.User;
using UniMail.Core.Dtos.Responces.User;
using UniMailProvider.Requests.User;
using UniMailProvider.Responces.User;
using UniMailProvider.Responces.Address;
using UniMailProvider.Responces.Authentication;
using UniMailProvider.Responces.MailBox;
using UniMail.Core.Dtos.Responces.Address;
using UniMail.Core.Dtos.Responces.Authentication;
using UniMail.Core.Dtos.Requests.Authentication;
using UniMail.Core.Dtos.Requests.SubmitMessage;
using UniMail.Core.Dtos.Responces.SubmitMessage;
using UniMail.Core.Dtos.Responces.Message;
using UniMail.Core.Dtos.Requests.Message;
using UniMail.Core.Dtos.Requests.MailBox;
using UniMail.Core.Dtos.Responces.MailBox;
using UniMail.Core.Dtos.Requests.Address;
using UniMailProvider.Requests.Address;
using UniMailProvider.Responces.Message;
using UniMailProvider.Responces.SubmiMessage;
using UniMailProvider.Requests.MailBox;
using UniMailProvider.Requests.Message;
using UniMailProvider.Requests.SubmitMessage;

namespace UniMail.Providers.MailProviders
{
    /// <summary>
    /// Instances declare no instance fields, so every per-user value they depend on lives in the
    /// static cache fields further down and is shared by all instances. Missing ids or a failed
    /// sign-in come back as a result object with success set to false and an error message;
    /// exceptions from conversion or the HTTP call reach the caller through each method's catch.
    /// </summary>
    public class UniMailProvider : BaseUniMailProvider, IMailProvider, IResolvable
    {
        // Address methods
        public ActionResponce CreateAddress(User user, string userId, UniMail.Core.Dtos.Requests.Address.AddAddress userAddress)
        {
            // Adds an address to the account named by userId by posting the converted AddAddress
            // body to users/{userId}/addresses. The caller's credentials are resolved before
            // anything is sent, so a failed sign-in returns an error result without a request to
            // the address endpoint. The shown code does not compare userId with the signed-in
            // user's own id.
            try
            {
                // Only null is rejected; an empty string passes this check and is placed into the
                // path as it is.
                if (userId != null)
                {
                    // When the user is not yet cached, _GetRequest authenticates against the
                    // server, so this line can itself make a network call and can throw if that
                    // call fails.
                    var requestObj = _GetRequest(user);
                    // A null Identity covers both an empty name or password and a rejected
                    // sign-in; the caller gets the same message for either.
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    var addressJson = new global::UniMailProvider.Requests.Address.AddAddress();
                    // The provider type's Convert maps the core AddAddress onto the wire shape;
                    // its return value replaces the empty instance created just before, and that
                    // returned object becomes the request body.
                    addressJson = addressJson.Convert(userAddress);
                    var url = $"users/{userId}/addresses";
                    // This BuildRequest overload takes the resolved request, which carries the
                    // user's token and id, so the call is made on that user's behalf.
                    var req = BuildRequest(requestObj, url, MethodType.POST, addressJson);
                    // Responce is the provider's generic reply type; its static Convert turns it
                    // into the core ActionResponce returned to the caller.
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                // The exception is rethrown as it was caught; nothing is logged, wrapped or turned
                // into an error result.
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Address.AddressInformation GetAddress(User user, string userId, string addressId)
        {
            // Reads one address with GET users/{userId}/addresses/{addressId}. Only userId is
            // checked for null before credentials are resolved; addressId goes into the path as
            // given.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Address.AddressInformation { success = false, error = "UserName and Password Required" };
                    var url = $"users/{userId}/addresses/{addressId}";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    // The reply is deserialised into the provider's AddressInformation type, which
                    // is then mapped to the core type of the same name.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Address.AddressInformation>(req);
                    var addressJson = new global::UniMailProvider.Responces.Address.AddressInformation();
                    // An empty provider instance exists only to call the instance Convert; the
                    // converted object comes from the reply passed in, not from this empty one.
                    var jsonResponce = addressJson.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new UniMail.Core.Dtos.Responces.Address.AddressInformation { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce UpdateAddress(User user, string userId, string addressId, UniMail.Core.Dtos.Requests.Address.UpdateAddress updateAddress)
        {
            // Updates one address with PUT users/{userId}/addresses/{addressId}, sending the
            // converted UpdateAddress as the body. As in CreateAddress, credentials are resolved
            // after the userId check and before the conversion.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    global::UniMailProvider.Requests.Address.UpdateAddress addressJson = new global::UniMailProvider.Requests.Address.UpdateAddress();
                    // Convert on the provider UpdateAddress maps the core update object; its
                    // result replaces the blank instance declared on the line above.
                    addressJson = addressJson.Convert(updateAddress);
                    var url = $"users/{userId}/addresses/{addressId}";
                    var req = BuildRequest(requestObj, url, MethodType.PUT, addressJson);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce DeleteAddress(User user, string userId, string addressId)
        {
            // Deletes one address with DELETE users/{userId}/addresses/{addressId}. Both ids must
            // be non-null before credentials are resolved; if either is null the method returns at
            // once with an error result and no request is built.
            try
            {
                if (userId != null && addressId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    var url = $"users/{userId}/addresses/{addressId}";
                    // DELETE carries no body, so the BuildRequest overload without a payload
                    // argument is used.
                    var req = BuildRequest(requestObj, url, MethodType.DELETE);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Address.AddressesList ListAddresses(User user, string userId)
        {
            // Lists addresses: with a userId it reads users/{userId}/addresses for that account,
            // with a null userId it reads the bare addresses path instead.
            try
            {
                // requestObj starts as null and is only filled on the per-user branch, so on the
                // all-addresses branch no credentials are resolved and BuildRequest receives null
                // as its request.
                SelectRequest requestObj = null;
                var url = "";
                if (userId != null)
                {
                    requestObj = _GetRequest(user);
                    // The credential check sits inside the per-user branch; the all-addresses
                    // branch never reaches it.
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Address.AddressesList { success = false, error = "UserName and Password Required" };
                    url = $"users/{userId}/addresses";
                }
                else
                {
                    url = $"addresses";
                }
                var req = BuildRequest(requestObj, url, MethodType.GET);
                // Both branches read the reply as the provider AddressesList and map it to the
                // core AddressesList the same way.
                var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Address.AddressesList>(req);
                var addressJson = new global::UniMailProvider.Responces.Address.AddressesList();
                var jsonResponce = addressJson.Convert(responce);
                return jsonResponce;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Address.AddressInfo AddressInformation(User user, string addressId)
        {
            // Looks up an address through addresses/resolve/{addressId}. The addressId is required
            // and is inserted into the path exactly as passed, without escaping.
            try
            {
                if (addressId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Address.AddressInfo { success = false, error = "UserName and Password Required" };
                    var url = $"addresses/resolve/{addressId}";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    // The reply type is the provider AddressInfo, mapped to the core AddressInfo;
                    // this is a different type from the AddressInformation used by GetAddress.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Address.AddressInfo>(req);
                    var addressJson = new global::UniMailProvider.Responces.Address.AddressInfo();
                    var jsonResponce = addressJson.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new UniMail.Core.Dtos.Responces.Address.AddressInfo { success = false, error = "Address Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce CreateForwardAddress(User user, UniMail.Core.Dtos.Requests.Address.ForwardAddress addressMain)
        {
            // Creates a forwarded address by posting the converted ForwardAddress to
            // addresses/forwarded. No id is taken or checked here; everything the server needs
            // travels in the body.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity == null)
                    return new ActionResponce { success = false, error = "UserName and Password Required" };
                var addressJson = new global::UniMailProvider.Requests.Address.ForwardAddress();
                // The converted object returned by Convert is what is sent; the blank instance
                // from the line above is discarded.
                addressJson = addressJson.Convert(addressMain);
                var url = $"addresses/forwarded";
                var req = BuildRequest(requestObj, url, MethodType.POST, addressJson);
                var responce = ApiHelper.Execute<Responce>(req);
                var jsonResponce = Responce.Convert(responce);
                return jsonResponce;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce UpdateForwardAddress(User user, string addressId, UniMail.Core.Dtos.Requests.Address.UpdateForwardAddress forwardAddress)
        {
            // Updates a forwarded address with PUT addresses/forwarded/{addressId}. Credentials
            // are resolved first, and addressId is interpolated as given, without a null check
            // before the path is built.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity == null)
                    return new ActionResponce { success = false, error = "UserName and Password Required" };
                var addressJson = new global::UniMailProvider.Requests.Address.UpdateForwardAddress();
                // Maps the core UpdateForwardAddress to the wire shape used as the PUT body.
                addressJson = addressJson.Convert(forwardAddress);
                var url = $"addresses/forwarded/{addressId}";
                var req = BuildRequest(requestObj, url, MethodType.PUT, addressJson);
                var responce = ApiHelper.Execute<Responce>(req);
                var jsonResponce = Responce.Convert(responce);
                return jsonResponce;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Address.ForwardAddressInformation GetForwardAddressiInformation(User user, string addressId)
        {
            // Reads a forwarded address with GET addresses/forwarded/{addressId}; addressId must
            // be non-null before credentials are resolved.
            try
            {
                if (addressId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Address.ForwardAddressInformation { success = false, error = "UserName and Password Required" };
                    var url = $"addresses/forwarded/{addressId}";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    // The reply is read as the provider ForwardAddressInformation and mapped to
                    // the core type with the same name.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Address.ForwardAddressInformation>(req);
                    var addressJson = new global::UniMailProvider.Responces.Address.ForwardAddressInformation();
                    var jsonResponce = addressJson.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new UniMail.Core.Dtos.Responces.Address.ForwardAddressInformation { success = false, error = "Address  Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce DeleteForwardAddress(User user, string addressId)
        {
            // Deletes a forwarded address with DELETE addresses/forwarded/{addressId}, sending no
            // body. A null addressId returns an error result before any credential lookup.
            try
            {
                if (addressId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    var url = $"addresses/forwarded/{addressId}";
                    var req = BuildRequest(requestObj, url, MethodType.DELETE);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new ActionResponce { success = false, error = "Address Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Address.RenameDomain RenameDomain(User user, UniMail.Core.Dtos.Requests.Address.RenameDomain renameDomain)
        {
            // Renames a domain with PUT addresses/renameDomain, sending the converted
            // RenameDomain; no path parameter is used, so the body carries the details.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity == null)
                    return new UniMail.Core.Dtos.Responces.Address.RenameDomain { success = false, error = "UserName and Password Required" };
                var addressJson = new global::UniMailProvider.Requests.Address.RenameDomain();
                addressJson = addressJson.Convert(renameDomain);
                var url = $"addresses/renameDomain";
                var req = BuildRequest(requestObj, url, MethodType.PUT, addressJson);
                var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Address.RenameDomain>(req);
                var convResponce = new global::UniMailProvider.Responces.Address.RenameDomain();
                // The provider RenameDomain exposes its converter as a lowercase convert; it maps
                // the server reply into the core RenameDomain result.
                var jsonResponce = convResponce.convert(responce);
                return jsonResponce;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Address.CRAddresses CommunicationRegistredAddresses(User user, string userId, string query, string limit)
        {
            var url = "";
            // Searches a user's address register. userId and query are both required; if either is
            // null the method returns an error result without resolving credentials, while a
            // failed sign-in returns the message Invalid Credentials.
            try
            {
                if (userId != null && query != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Address.CRAddresses { success = false, error = "Invalid Credentials" };
                    // The limit parameter is optional: when null the limit pair is left out of the
                    // query string entirely.
                    if (limit != null)
                    {
                        // query is percent-encoded with Uri.EscapeDataString so characters such as
                        // spaces or ampersands cannot split the query string; for example query "a
                        // b&c" becomes a%20b%26c. limit is appended as given, so with limit "10"
                        // the path ends in &limit=10.
                        url = $"users/{userId}/addressregister?query={Uri.EscapeDataString(query)}&limit={limit}";
                    }
                    else
                    {
                        url = $"users/{userId}/addressregister?query={Uri.EscapeDataString(query)}";
                    }

                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    // The reply is read as CRAddressesResp, whose Convert produces the core
                    // CRAddresses returned to the caller.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Address.CRAddressesResp>(req);
                    var addressJson = new global::UniMailProvider.Responces.Address.CRAddressesResp();
                    var jsonResponce = addressJson.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new UniMail.Core.Dtos.Responces.Address.CRAddresses { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Autheticate methods
        public UniMail.Core.Dtos.Responces.Authentication.AuthenticateUserResponce AuthenticateUser(UniMail.Core.Dtos.Requests.Authentication.Authentication authenticateUser)
        {
            // Signs in by posting the credentials DTO to /authenticate. The BuildRequest overload
            // without a SelectRequest is used because no token exists yet at this point.
            var url = "/authenticate";
            var req = BuildRequest(url, MethodType.POST, authenticateUser);
            // There is no try/catch in this method, so a failed HTTP call propagates straight to
            // the caller, including _GetIdentity and, through it, any method that resolves
            // credentials.
            var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Authentication.AuthenticateUserResponce>(req);
            // Convert is an instance method called on the reply itself, with the same reply passed
            // as its argument.
            var jsonResponce = responce.Convert(responce);
            return jsonResponce;
        }
        public ActionResponce InvalidateAuthToken(User user)
        {
            // If the user is not cached, this first authenticates and caches a fresh token, which
            // the DELETE below then invalidates. Unlike most methods here, Identity is not checked
            // before the request is built.
            var requestObj = _GetRequest(user);
            var url = "/authenticate";
            // DELETE on /authenticate with the user's current token, sending no body.
            var req = BuildRequest(requestObj, url, MethodType.DELETE);
            var responce = ApiHelper.Execute<Responce>(req);
            // The cache entry for this user's name is dropped whatever the server answered, so the
            // next call for this user signs in again; the result of _logoutUser is discarded and
            // the returned value comes from the server reply.
            this._logoutUser(user);
            var jsonResponce = Responce.Convert(responce);
            return jsonResponce;
        }

        //MialBox Methods
        public ActionResponce CreateMailBox(User user, string userId, UniMail.Core.Dtos.Requests.MailBox.MailBox mailBox)
        {
            // Creates a mailbox with POST users/{userId}/mailboxes, sending the converted MailBox
            // as the body. userId is checked for null first, then credentials.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "Username and Password Required" };
                    var mailBoxJSon = new global::UniMailProvider.Requests.MailBox.MailBox();
                    // Convert maps the core MailBox to the provider's wire type; its return value
                    // is the request body.
                    mailBoxJSon = mailBoxJSon.Convert(mailBox);
                    var url = $"users/{userId}/mailboxes";
                    var req = BuildRequest(requestObj, url, MethodType.POST, mailBoxJSon);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce CreateMailBox(User user, UniMail.Core.Dtos.Requests.MailBox.MailBox mailBox)
        {
            // Creates a mailbox for the signed-in user: the id comes from the resolved identity
            // and is handed to the id-based overload. That overload resolves credentials again;
            // after the first sign-in the second resolution is normally served from the cache.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                        return CreateMailBox(user, requestObj.Identity.UserId, mailBox);
                }
                // Reached when user is null or sign-in fails; both give the same message.
                return new ActionResponce { success = false, error = "Username and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.MailBox.MailboxInformation GetMailbox(User user, string mailBoxName)
        {
            // Finds a mailbox by name for the signed-in user. It lists all of the user's
            // mailboxes, picks the first whose name matches ignoring case, then fetches that
            // mailbox by id, so one lookup makes two calls to the mailbox endpoints after
            // credentials are resolved.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity == null)
                {
                    return new UniMail.Core.Dtos.Responces.MailBox.MailboxInformation { success = false, error = "Invalid Credentials" };
                }
                else
                {
                    //Check if the Mail Box Exist
                    var mailBoxes = ListOfMailBoxes(user, requestObj.Identity.UserId);
                    // A failed list call passes its own error message through unchanged.
                    if (!mailBoxes.success)
                        return new UniMail.Core.Dtos.Responces.MailBox.MailboxInformation { success = false, error = mailBoxes.error };
                    // ToLower on both sides makes the match case-insensitive, so "Inbox" matches a
                    // mailbox named "INBOX"; FirstOrDefault picks the first match in list order. A
                    // null mailBoxName throws NullReferenceException here, which the catch
                    // rethrows.
                    var mailBox = mailBoxes.results.Where(m => m.name.ToLower() == mailBoxName.ToLower()).FirstOrDefault();
                    if (mailBox != null)
                    {
                        // The full details come from a second request by id rather than from the
                        // list entry, and the id-based overload returns its own result as is.
                        var mailBoxInfo = GetMailbox(user, requestObj.Identity.UserId, mailBox.id);
                        return mailBoxInfo;
                    }
                    else
                    {
                        // The requested name is echoed in the message; for example a name of
                        // Archive gives "Mail Box with the name Archive doesn't exist".
                        return new UniMail.Core.Dtos.Responces.MailBox.MailboxInformation { success = false, error = $"Mail Box with the name {mailBoxName} doesn't exist" };
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.MailBox.MailboxInformation GetMailbox(User user, string userId, string mailBoxId)
        {
            // Reads one mailbox with GET users/{userId}/mailboxes/{mailBoxId}; both ids must be
            // non-null before credentials are resolved.
            try
            {
                if (userId != null && mailBoxId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.MailBox.MailboxInformation { success = false, error = "Invalid Credentials" };
                    var url = $"users/{userId}/mailboxes/{mailBoxId}";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    // The reply is read as the provider MailboxInformation and mapped to the core
                    // MailboxInformation, whose id and error the name-based methods rely on.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.MailBox.MailboxInformation>(req);
                    var mailBoxjson = new global::UniMailProvider.Responces.MailBox.MailboxInformation();
                    var jsonResponce = mailBoxjson.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new UniMail.Core.Dtos.Responces.MailBox.MailboxInformation { success = false, error = "User Id  or addressId Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce UpdateMailbox(User user, string userId, string mailBoxId, UniMail.Core.Dtos.Requests.MailBox.MailBoxUpdate mailBox)
        {
            // Updates a mailbox with PUT users/{userId}/mailboxes/{mailBoxId}, sending the
            // converted MailBoxUpdate. Only userId is checked for null before credentials are
            // resolved.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "Invalid Credentials" };
                    var mailBoxJson = new global::UniMailProvider.Requests.MailBox.MailBoxUpdate();
                    // The converted object returned by Convert becomes the PUT body.
                    mailBoxJson = mailBoxJson.Convert(mailBox);
                    var url = $"users/{userId}/mailboxes/{mailBoxId}";
                    var req = BuildRequest(requestObj, url, MethodType.PUT, mailBoxJson);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsoResponce = Responce.Convert(responce);
                    return jsoResponce;
                }
                else
                    return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce UpdateMailbox(User user, string mailBoxName, UniMail.Core.Dtos.Requests.MailBox.MailBoxUpdate mailBox)
        {
            // Updates a mailbox chosen by name: GetMailbox resolves the name to an id, then the
            // id-based overload sends the update. Credentials are resolved inside GetMailbox,
            // here, and again in that overload; after the first sign-in the later ones are served
            // from the cache.
            try
            {
                if (user != null)
                {
                    var mailBoxInfo = GetMailbox(user, mailBoxName);
                    // When the lookup fails its error, such as the does-not-exist message, is
                    // passed back as the result.
                    if (mailBoxInfo.success)
                    {
                        var requestObj = _GetRequest(user);
                        if (requestObj.Identity != null)
                            return UpdateMailbox(user, requestObj.Identity.UserId, mailBoxInfo.id, mailBox);
                    }
                    else
                    {
                        return new ActionResponce { success = false, error = mailBoxInfo.error };
                    }
                }
                // Reached when user is null, or when the lookup succeeded but a later credential
                // resolution gave no identity.
                return new ActionResponce { success = false, error = "Username and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce DeleteMailBox(User user, string userId, string mailBoxId)
        {
            // Deletes a mailbox with DELETE users/{userId}/mailboxes/{mailBoxId}; both ids are
            // required before credentials are resolved.
            try
            {
                if (userId != null && mailBoxId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "Invalid Credentials" };
                    var url = $"users/{userId}/mailboxes/{mailBoxId}";
                    var req = BuildRequest(requestObj, url, MethodType.DELETE);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new ActionResponce { success = false, error = "User Id  or MailBoxId Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce DeleteMailBox(User user, string mailBoxName)
        {
            // Deletes a mailbox chosen by name, using the same lookup-then-id sequence as the
            // name-based UpdateMailbox.
            try
            {
                if (user != null)
                {
                    var mailBoxInfo = GetMailbox(user, mailBoxName);
                    // A failed lookup stops here with the lookup's own error, so no DELETE request
                    // is sent.
                    if (mailBoxInfo.success)
                    {
                        var requestObj = _GetRequest(user);
                        if (requestObj.Identity != null)
                            return DeleteMailBox(user, requestObj.Identity.UserId, mailBoxInfo.id);
                    }
                    else
                    {
                        return new ActionResponce { success = false, error = mailBoxInfo.error };
                    }
                }
                return new ActionResponce { success = false, error = "Username and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes ListOfMailBoxes(User user, string userId)
        {
            // Lists a user's mailboxes with GET users/{userId}/mailboxes. GetMailbox by name
            // depends on this reply carrying results with name and id.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes { success = false, error = "Invalid Credentials" };
                    var url = $"users/{userId}/mailboxes";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    // The reply is read as the provider ListMailBoxes and converted to the core
                    // ListMailBoxes, whose success flag and results the name lookup checks.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.MailBox.ListMailBoxes>(req);
                    var listMailBoxJson = new global::UniMailProvider.Responces.MailBox.ListMailBoxes();
                    var jsonResponce = listMailBoxJson.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes { success = false, error = "User Id  or addressId Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes ListOfMailBoxes(User user)
        {
            // Lists the signed-in user's own mailboxes by taking the user id from the resolved
            // identity.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                        return ListOfMailBoxes(user, requestObj.Identity.UserId);
                }
                return new UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes { success = false, error = "User Details Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Message methods
        public UniMail.Core.Dtos.Responces.Message.UploadMessageReponse UploadMessage(User user, string userId, string mailBoxId, UniMail.Core.Dtos.Requests.Message.UploadMessage uploadMessage)
        {
            // Uploads a message into a mailbox with POST
            // users/{userId}/mailboxes/{mailBoxId}/messages. Both ids are required before
            // credentials are resolved.
            try
            {
                if (userId != null && mailBoxId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Message.UploadMessageReponse { success = false, error = "UserName and Password Required" };
                    var uploadMessageJson = new global::UniMailProvider.Requests.Message.UploadMessage();
                    // Convert maps the core UploadMessage onto the provider's wire type, which
                    // becomes the POST body.
                    uploadMessageJson = uploadMessageJson.Convert(uploadMessage);
                    var url = $"users/{userId}/mailboxes/{mailBoxId}/messages";
                    var req = BuildRequest(requestObj, url, MethodType.POST, uploadMessageJson);
                    // The reply is read as UploadMessageReponse and converted to the core type of
                    // the same name.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Message.UploadMessageReponse>(req);
                    var uploadResponceJson = new global::UniMailProvider.Responces.Message.UploadMessageReponse();
                    var jsonResponce = uploadResponceJson.Convert(responce);
                    return jsonResponce;
                }
                return new UniMail.Core.Dtos.Responces.Message.UploadMessageReponse { success = false, error = "User Id or MailBoxId Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.UploadMessageReponse UploadMessage(User user, string mailBoxName, UniMail.Core.Dtos.Requests.Message.UploadMessage uploadMessage)
        {
            // Uploads into a mailbox chosen by name. Credentials are checked before the name
            // lookup, so a failed sign-in returns the credentials error without listing mailboxes.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                    {
                        var mailBox = GetMailbox(user, mailBoxName);
                        if (mailBox.success)
                            return UploadMessage(user, requestObj.Identity.UserId, mailBox.id, uploadMessage);
                        else
                            return new UniMail.Core.Dtos.Responces.Message.UploadMessageReponse { success = false, error = mailBox.error };
                    }
                }
                return new UniMail.Core.Dtos.Responces.Message.UploadMessageReponse { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.MessageInformation GetMessage(User user, string userId, string mailBoxId, string messageId)
        {
            // Reads one message with GET
            // users/{userId}/mailboxes/{mailBoxId}/messages/{messageId}; all three ids must be
            // non-null before credentials are resolved.
            try
            {
                if (userId != null && mailBoxId != null && messageId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Message.MessageInformation { success = false, error = "UserName and Password Required" };
                    var url = $"users/{userId}/mailboxes/{mailBoxId}/messages/{messageId}";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Message.MessageInformation>(req);
                    var messageJson = new global::UniMailProvider.Responces.Message.MessageInformation();
                    var jsonResponce = messageJson.Convert(responce);
                    return jsonResponce;
                }
                return new UniMail.Core.Dtos.Responces.Message.MessageInformation { success = false, error = "User Id  or Mail Box Id  or messageId Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.MessageInformation GetMessage(User user, string mailBoxName, string messageId)
        {
            // Reads a message from a mailbox chosen by name; a failed name lookup returns its own
            // error in place of the message.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                    {
                        var mailBox = GetMailbox(user, mailBoxName);
                        if (mailBox.success)
                            return GetMessage(user, requestObj.Identity.UserId, mailBox.id, messageId);
                        else return new UniMail.Core.Dtos.Responces.Message.MessageInformation { success = false, error = mailBox.error };
                    }
                }
                return new UniMail.Core.Dtos.Responces.Message.MessageInformation { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox ListMessageInMailBox(User user, string userId, string mailBoxId)
        {
            var url = "";
            // Lists messages. With a mailBoxId it reads that mailbox's messages collection; with a
            // null mailBoxId it switches to users/{userId}/search, sent with no query parameters.
            try
            {

                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox { success = false, error = "UserName and Password Required" };
                    // A null mailBoxId is a deliberate branch here, not an error;
                    // ListMessageOfUser and the name overload pass null to take it.
                    if (mailBoxId == null)
                    {
                        url = $"users/{userId}/search";
                    }
                    else
                    {
                        url = $"users/{userId}/mailboxes/{mailBoxId}/messages";
                    }
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    // Both paths read the reply as ListMesagesInMailBox, so both are mapped the
                    // same way.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Message.ListMesagesInMailBox>(req);
                    var messageJson = new global::UniMailProvider.Responces.Message.ListMesagesInMailBox();
                    var jsonResponce = messageJson.Convert(responce);
                    return jsonResponce;
                }
                return new UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox { success = false, error = "User Id  or addressId  Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox ListMessageInMailBox(User user, string mailBoxName)
        {
            // Lists messages by mailbox name, or through the search path when the name is null.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                    {
                        // Handling null before GetMailbox keeps a null name away from the ToLower
                        // call in its name match.
                        if (mailBoxName == null)
                        {
                            return ListMessageInMailBox(user, requestObj.Identity.UserId, null);
                        }
                        else
                        {
                            // A name with no matching mailbox returns the lookup's error without a
                            // listing request.
                            var mailBox = GetMailbox(user, mailBoxName);
                            if (mailBox.success)
                                return ListMessageInMailBox(user, requestObj.Identity.UserId, mailBox.id);
                            else
                                return new UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox
                                {
                                    success = false,
                                    error = mailBox.error
                                }; ;
                        }
                    }
                }
                return new UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox ListMessageOfUser(User user)
        {
            // Lists the signed-in user's messages by taking the id from the identity and passing a
            // null mailbox id, which selects the search path.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                        return ListMessageInMailBox(user, requestObj.Identity.UserId, null);
                }
                return new UniMail.Core.Dtos.Responces.Message.ListMesagesInMailBox { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse UpdateMessage(User user, string userId, string mailBoxId, UniMail.Core.Dtos.Requests.Message.UpdateMessage updateMessage)
        {
            // Updates messages in a mailbox. Unlike most methods here, credentials are resolved
            // before the ids are checked, so a failed sign-in is reported even when ids are
            // missing, and the check may already have contacted the server.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity == null)
                    return new UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse { success = false, error = "UserName and Password Required" };
                if (userId != null && mailBoxId != null)
                {
                    var updateMessageJson = new global::UniMailProvider.Requests.Message.UpdateMessage();
                    updateMessageJson = updateMessageJson.Convert(updateMessage);
                    // The path names no message id: the PUT targets the mailbox's messages
                    // collection and the converted UpdateMessage body carries the details.
                    var url = $"users/{userId}/mailboxes/{mailBoxId}/messages";
                    var req = BuildRequest(requestObj, url, MethodType.PUT, updateMessageJson);
                    // The reply is read as UpdateMessageResponse and converted to the core type of
                    // the same name.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.Message.UpdateMessageResponse>(req);
                    var messageJson = new global::UniMailProvider.Responces.Message.UpdateMessageResponse();
                    var jsonResponce = messageJson.Convert(responce);
                    return jsonResponce;
                }
                return new UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse UpdateMessage(User user, string mailBoxName, UniMail.Core.Dtos.Requests.Message.UpdateMessage updateMessage)
        {
            // Updates messages in a mailbox chosen by name. user is not checked for null here; a
            // null user reaches _GetIdentity, which reads user.UserName first and throws, and the
            // catch rethrows it.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity != null)
                {
                    // The name lookup resolves credentials again; after the sign-in above it is
                    // normally served from the cache.
                    var mailBox = GetMailbox(user, mailBoxName);
                    if (mailBox.success)
                        return UpdateMessage(user, requestObj.Identity.UserId, mailBox.id, updateMessage);
                    else return new UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse { success = false, error = mailBox.error };
                }

                return new UniMail.Core.Dtos.Responces.Message.UpdateMessageResponse { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce DeleteMesage(User user, string userId, string mailBoxId, string messageId)
        {
            // Deletes one message with DELETE
            // users/{userId}/mailboxes/{mailBoxId}/messages/{messageId}. Credentials are resolved
            // first, then all three ids must be non-null.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity == null)
                    return new ActionResponce { success = false, error = "UserName and Password Required" };
                if (userId != null && mailBoxId != null && messageId != null)
                {
                    var url = $"users/{userId}/mailboxes/{mailBoxId}/messages/{messageId}";
                    var req = BuildRequest(requestObj, url, MethodType.DELETE);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                return new ActionResponce { success = false, error = "User Id or MessageId or MailBoxId Can't be Empty " };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce DeleteMesage(User user, string mailBoxName, string messageId)
        {
            // Deletes a message from a mailbox chosen by name; the credential check runs before
            // the name lookup, as in the other name-based overloads.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                    {
                        var mailBox = GetMailbox(user, mailBoxName);
                        if (mailBox.success)
                            return DeleteMesage(user, requestObj.Identity.UserId, mailBox.id, messageId);
                        else return new ActionResponce { success = false, error = mailBox.error };
                    }
                }
                return new ActionResponce { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //Submit Message Method
        public UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage SubmitMessageForDelivery(User user, string userId, UniMail.Core.Dtos.Requests.SubmitMessage.SubmitMessageFordelivery submitMessage)
        {
            // Submits a message for delivery with POST users/{userId}/submit, sending the
            // converted SubmitMessageFordelivery. userId is required before credentials are
            // resolved.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage { success = false, error = "UserName and Password Required" };
                    var submitMessageJson = new global::UniMailProvider.Requests.SubmitMessage.SubmitMessageFordelivery();
                    submitMessageJson = submitMessageJson.Convert(submitMessage);
                    var url = $"users/{userId}/submit";
                    var req = BuildRequest(requestObj, url, MethodType.POST, submitMessageJson);
                    // The reply type comes from the provider's SubmiMessage namespace and is
                    // converted to the core SubmitMessage.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.SubmiMessage.SubmitMessage>(req);
                    var submitResponceJson = new global::UniMailProvider.Responces.SubmiMessage.SubmitMessage();
                    var jsonResponce = submitResponceJson.Convert(responce);
                    return jsonResponce;
                }
                else
                    return new UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage SubmitMessageForDelivery(User user, UniMail.Core.Dtos.Requests.SubmitMessage.SubmitMessageFordelivery submitMessage)
        {
            // Submits on behalf of the signed-in user, taking the id from the resolved identity.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                    {
                        return SubmitMessageForDelivery(user, requestObj.Identity.UserId, submitMessage);
                    }
                }
                return new UniMail.Core.Dtos.Responces.SubmitMessage.SubmitMessage { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Request Helpers
        SelectRequest _GetRequest(User user)
        {
            // Wraps the identity from _GetIdentity, which may be null, into a SelectRequest;
            // callers treat a null Identity on the result as a failed sign-in rather than checking
            // the request itself.
            var id = _GetIdentity(user);
            return SelectRequest.Build(id);
        }


        /// <summary>
        /// Process-wide cache of signed-in users shared by every instance, each entry holding the
        /// name, user id and token from a successful sign-in. Every read and write of it in this
        /// class happens inside lock(_userCredentials), which is the single lock for both
        /// collections.
        /// </summary>
        private static System.Collections.Generic.List<UserBuild> _userCache = new System.Collections.Generic.List<UserBuild>();
        /// <summary>
        /// Maps each cached entry object to the HMAC of the password that produced its token, so a
        /// cached token is reused only when the caller presents the same password. Entries are
        /// added and removed together with those in _userCache.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<UserBuild, byte[]> _userCredentials = new System.Collections.Generic.Dictionary<UserBuild, byte[]>();
        /// <summary>
        /// Random key created once when the class is initialised; hashes made with it cannot be
        /// reproduced outside this process and are lost on restart along with the cache.
        /// </summary>
        private static readonly byte[] _credentialKey = _NewCredentialKey();
        private static byte[] _NewCredentialKey()
        {
            // Thirty-two bytes from the platform's cryptographic random number generator, matching
            // the SHA-256 block-key size HMACSHA256 handles without hashing the key first.
            var key = new byte[32];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                rng.GetBytes(key);
            return key;
        }
        private static byte[] _HashPassword(string password)
        {
            // Keyed HMAC-SHA256 of the UTF-8 bytes of the password, giving a 32-byte value; the
            // plain password itself is never stored in the cache.
            using (var hmac = new System.Security.Cryptography.HMACSHA256(_credentialKey))
                return hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));
        }
        private UserBuild _CheckUser(User user)
        {
            // Returns the cached entry only when its name matches ignoring case and the stored
            // hash equals the hash of the supplied password; any other case returns null, which
            // sends _GetIdentity to the server.
            lock (_userCredentials)
            {
                // A linear scan where the first match wins; _GetIdentity removes entries matching
                // the caller's name before adding a new one.
                var cached = _userCache.Where(m => m.UserName.ToLower() == user.UserName.ToLower()).FirstOrDefault();
                if (cached == null)
                    return null;
                // A missing hash counts as a mismatch. FixedTimeEquals compares the two hashes in
                // time that does not depend on where they first differ. With a wrong password for
                // a cached name this returns null, _GetIdentity authenticates with the new
                // password, and if the server accepts it the old entry is replaced.
                if (!_userCredentials.TryGetValue(cached, out var storedHash)
                    || !System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(storedHash, _HashPassword(user.Password)))
                    return null;
                return cached;
            }
        }
        private ActionResponce _logoutUser(User user)
        {
            // Removes the first cache entry whose name matches ignoring case, together with its
            // hash. The result always reports success, even when no entry existed.
            lock (_userCredentials)
            {
                var buildUser = _userCache.Where(m => m.UserName.ToLower() == user.UserName.ToLower()).FirstOrDefault();
                if (buildUser != null)
                {
                    _userCache.Remove(buildUser);
                    _userCredentials.Remove(buildUser);
                }
            }
            return new ActionResponce
            {
                success = true,
            };
        }
        public Identity _GetIdentity(User user)
        {
            // Turns a User into a token and user id. An empty or null name or password returns
            // null without contacting the server; a null user throws here on the first read of
            // UserName.
            if (!string.IsNullOrEmpty(user.UserName) && !string.IsNullOrEmpty(user.Password))
            {
                // The lock inside _CheckUser is released before authenticating, so two concurrent
                // first calls for the same user can both sign in; the replacement loop below then
                // leaves only the later entry.
                var getUser = this._CheckUser(user);
                if (getUser != null)
                {
                    Identity identity = new Identity(getUser.Token, getUser.UserId);
                    return identity;
                }
                else
                {
                    // The request sets token to true; the token and id read from the reply are
                    // what every later request for this user carries.
                    var authenticationInfo = new UniMail.Core.Dtos.Requests.Authentication.Authentication
                    {
                        username = user.UserName,
                        password = user.Password,
                        token = true
                    };
                    // Any exception from AuthenticateUser propagates out of this method to the
                    // public method that asked for credentials, whose catch rethrows it.
                    var responceObj = this.AuthenticateUser(authenticationInfo);
                    // A rejected sign-in is not cached, so every call with wrong credentials
                    // contacts the server again and returns null.
                    if (responceObj.success)
                    {
                        // The cached name is the one the server returns, not the one the caller
                        // typed; later lookups compare it to the caller's name ignoring case.
                        var newUser = new UserBuild
                        {
                            UserName = responceObj.username,
                            UserId = responceObj.id,
                            Token = responceObj.token
                        };
                        lock (_userCredentials)
                        {
                            // ToList copies the matches first because removing items from
                            // _userCache while enumerating a Where query over it would throw
                            // InvalidOperationException.
                            foreach (var stale in _userCache.Where(m => m.UserName.ToLower() == user.UserName.ToLower()).ToList())
                            {
                                _userCache.Remove(stale);
                                _userCredentials.Remove(stale);
                            }
                            _userCache.Add(newUser);
                            // The hash is stored under the new entry object, so _CheckUser, which
                            // finds the entry by name, can verify the password against it on the
                            // next call.
                            _userCredentials[newUser] = _HashPassword(user.Password);
                        }
                        // Built from the reply rather than from newUser; both carry the same token
                        // and id.
                        Identity identity = new Identity(responceObj.token, responceObj.id);
                        return identity;
                    }
                    else
                        return null;
                }
            }
            else return null;
        }

        //User methodss
        public ActionResponce CreateUser(UniMail.Core.Dtos.Requests.User.UserDetails users)
        {
            // Creates an account with POST users, using the BuildRequest overload without a
            // SelectRequest, so no credentials are resolved and no token is sent.
            try
            {
                var userAddJson = new global::UniMailProvider.Requests.User.UserDetails();
                // Convert maps the core UserDetails onto the provider's wire type, which becomes
                // the POST body.
                userAddJson = userAddJson.Convert(users);
                var url = $"users";
                var req = BuildRequest(url, MethodType.POST, userAddJson);
                var responce = ApiHelper.Execute<Responce>(req);
                var addUsersJson = Responce.Convert(responce);
                return addUsersJson;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.ListUsers ListRegistredUsers(User user)
        {
            // Lists registered users with GET users, built with the overload that takes no
            // SelectRequest, so no credentials are resolved for this call.
            try
            {
                var url = "users";
                var req = BuildRequest(url, MethodType.GET);
                var responce = ApiHelper.Execute<global::UniMailProvider.Responces.User.ListUsers>(req);
                var addUsersResp = new global::UniMailProvider.Responces.User.ListUsers();
                var jsonResponce = addUsersResp.Convert(responce);
                return jsonResponce;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.UserInformation GetRegistredUser(User user, string userId)
        {
            // Reads one user's record with GET users/{userId}; userId is required before
            // credentials are resolved.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.User.UserInformation { success = false, error = "UserName and Password Required" };
                    var url = $"users/{userId}";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.User.UserInformation>(req);
                    var addUsersResp = new global::UniMailProvider.Responces.User.UserInformation();
                    var jsonResponce = addUsersResp.Convert(responce);
                    return jsonResponce;
                }
                else return new UniMail.Core.Dtos.Responces.User.UserInformation { success = false, error = "UserId Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.UserInformation GetRegistredUser(User user)
        {
            // Reads the signed-in user's own record by taking the id from the resolved identity.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                        return GetRegistredUser(user, requestObj.Identity.UserId);
                }
                return new UniMail.Core.Dtos.Responces.User.UserInformation { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce UpdateUser(User user, string userId, UniMail.Core.Dtos.Requests.User.UserUpdate users)
        {
            // Updates a user with PUT users/{userId}, sending the converted UserUpdate as the
            // body; userId is checked for null before credentials are resolved.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    var userUpdateJson = new global::UniMailProvider.Requests.User.UserUpdate();
                    userUpdateJson = userUpdateJson.Convert(users);
                    var url = $"users/{userId}";
                    var req = BuildRequest(requestObj, url, MethodType.PUT, userUpdateJson);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce UpdateUser(User user, UniMail.Core.Dtos.Requests.User.UserUpdate users)
        {
            // Updates the signed-in user's own record, passing the identity's id to the id-based
            // overload.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                        return UpdateUser(user, requestObj.Identity.UserId, users);
                }
                return new ActionResponce { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.UserDelete DeleteUser(User user, string userId)
        {
            // Deletes a user with DELETE users/{userId}; the reply is read as UserDelete rather
            // than the generic Responce.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.User.UserDelete { success = false, error = "UserName and Password Required" };
                    var url = $"users/{userId}";
                    var req = BuildRequest(requestObj, url, MethodType.DELETE);
                    // The provider UserDelete reply is converted to the core UserDelete returned
                    // to the caller.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.User.UserDelete>(req);
                    var delUser = new global::UniMailProvider.Responces.User.UserDelete();
                    var jsonResponce = delUser.Convert(responce);
                    return jsonResponce;
                }
                else return new UniMail.Core.Dtos.Responces.User.UserDelete { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.UserDelete DeleteUser(User user)
        {
            // Deletes the signed-in user's own account. The cache entry for that user is left in
            // place by this path; only the logout methods and InvalidateAuthToken remove entries.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                        return DeleteUser(user, requestObj.Identity.UserId);
                }
                return new UniMail.Core.Dtos.Responces.User.UserDelete { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce CancelUserDeletionTask(User user, string userId, UniMail.Core.Dtos.Requests.User.CancelUserDeletionTask cancelTask)
        {
            // Cancels a pending user deletion with POST users/{userId}/restore, sending the
            // converted CancelUserDeletionTask as the body.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    var cancelTaskJson = new global::UniMailProvider.Requests.User.CancelUserDeletionTask();
                    cancelTaskJson = cancelTaskJson.Convert(cancelTask);
                    var url = $"users/{userId}/restore";
                    var req = BuildRequest(requestObj, url, MethodType.POST, cancelTaskJson);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce LogoutUser(User user, string userId)
        {
            // Logs a user out with PUT users/{userId}/logout using the caller's token, then clears
            // cached entries by user id rather than by name. When userId names someone other than
            // the caller, that user's entry is cleared and the caller's stays.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    var url = $"users/{userId}/logout";
                    var req = BuildRequest(requestObj, url, MethodType.PUT);
                    var responce = ApiHelper.Execute<Responce>(req);
                    // The cache is cleared whatever the server answered, and before the reply is
                    // converted.
                    lock (_userCredentials)
                    {
                        // ToList takes a copy so entries can be removed from _userCache while
                        // iterating; every entry with the id goes, not just the first.
                        foreach (var loggedOut in _userCache.Where(m => m.UserId == userId).ToList())
                        {
                            _userCache.Remove(loggedOut);
                            _userCredentials.Remove(loggedOut);
                        }
                    }
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else return new ActionResponce { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce LogoutUser(User user)
        {
            // Logs out the signed-in user by its own id, which also clears that user's own cache
            // entry.
            try
            {
                if (user != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity != null)
                        return LogoutUser(user, requestObj.Identity.UserId);
                }
                return new ActionResponce { success = false, error = "UserName and Password Required" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public ActionResponce GetUserIdWithUsername(User user, string userName)
        {
            // Looks a user up by name with GET users/{userName} under the resolve path; the name
            // is inserted into the path without escaping, and the reply is read as the generic
            // Responce.
            try
            {
                if (userName != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new ActionResponce { success = false, error = "UserName and Password Required" };
                    var url = $"users/resolve/{userName}";
                    var req = BuildRequest(requestObj, url, MethodType.GET);
                    var responce = ApiHelper.Execute<Responce>(req);
                    var jsonResponce = Responce.Convert(responce);
                    return jsonResponce;
                }
                else return new ActionResponce { success = false, error = "User Name Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.UserQuotaCalculation RecalculateUserquota(User user, string userId)
        {
            // Asks the server to recalculate one user's quota with POST
            // users/{userId}/quota/reset, sending no body.
            try
            {
                if (userId != null)
                {
                    var requestObj = _GetRequest(user);
                    if (requestObj.Identity == null)
                        return new UniMail.Core.Dtos.Responces.User.UserQuotaCalculation { success = false, error = "UserName and Password Required" };
                    var url = $"users/{userId}/quota/reset";
                    var req = BuildRequest(requestObj, url, MethodType.POST);
                    // The reply is read as UserQuotaCalculation and converted to the core type of
                    // the same name.
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.User.UserQuotaCalculation>(req);
                    var calRecalUser = new global::UniMailProvider.Responces.User.UserQuotaCalculation();
                    var jsonResponce = calRecalUser.Convert(responce);
                    return jsonResponce;
                }
                else return new UniMail.Core.Dtos.Responces.User.UserQuotaCalculation { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.UserQuotaCalculation RecalculateQuotaForUsers(User user)
        {
            // Asks for a quota recalculation over all users with POST /quota/reset, built with the
            // overload that takes no SelectRequest, so no credentials are resolved.
            try
            {
                var url = $"/quota/reset";
                var req = BuildRequest(url, MethodType.POST);
                var responce = ApiHelper.Execute<global::UniMailProvider.Responces.User.UserQuotaCalculation>(req);
                var calRecalUser = new global::UniMailProvider.Responces.User.UserQuotaCalculation();
                var jsonResponce = calRecalUser.Convert(responce);
                return jsonResponce;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public UniMail.Core.Dtos.Responces.User.ResetPassword Resetpassword(User user, string userId, UniMail.Core.Dtos.Requests.User.ResetPassword resetPassword)
        {
            // Resets a user's password. Credentials are resolved before userId is checked, so the
            // credential lookup runs even when the id is missing.
            try
            {
                var requestObj = _GetRequest(user);
                if (requestObj.Identity == null)
                    return new UniMail.Core.Dtos.Responces.User.ResetPassword { success = false, error = "UserName and Password Required" };
                if (userId != null)
                {
                    var url = $"users/{userId}/password/reset";
                    // The core ResetPassword is converted inline and passed straight in as the
                    // POST body to users/{userId}/password/reset.
                    var req = BuildRequest(requestObj, url, MethodType.POST, new global::UniMailProvider.Requests.User.ResetPassword().Convert(resetPassword));
                    var responce = ApiHelper.Execute<global::UniMailProvider.Responces.User.ResetPassword>(req);
                    var convResetPassword = new global::UniMailProvider.Responces.User.ResetPassword();
                    // The provider ResetPassword reply is mapped to the core ResetPassword
                    // returned to the caller.
                    var jsonResponce = convResetPassword.Convert(responce);
                    return jsonResponce;
                }
                else return new UniMail.Core.Dtos.Responces.User.ResetPassword { success = false, error = "User Id Can't be Empty" };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
