/*
 * Exposes the mail service as HTTP endpoints: users, mailboxes, messages, submission for delivery,
 * addresses, forwarding, domain renaming and address lookup. Every action gets the caller as a
 * User and passes that User, with its ids and DTOs, to one IMailProvider. The action returns the
 * provider's response object unchanged. Most actions read credentials from the username and
 * password headers through GetUser. The variants whose routes end in "2" drop the userId
 * parameter, and some of them bind the User from the request instead of the headers or address a
 * mailbox by name rather than id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net.Http;
using UniMail.Core;
using UniMail.Core.Dtos.Requests.Address;
using UniMail.Core.Dtos.Requests.Authentication;
using UniMail.Core.Dtos.Requests.MailBox;
using UniMail.Core.Dtos.Requests.Message;
using UniMail.Core.Dtos.Requests.SubmitMessage;
using UniMail.Core.Dtos.Requests.User;
using UniMail.Core.Dtos.Responces.Address;
using UniMail.Core.Dtos.Responces.Authentication;
using UniMail.Core.Dtos.Responces.MailBox;
using UniMail.Core.Dtos.Responces.Message;
using UniMail.Core.Dtos.Responces.SubmitMessage;
using UniMail.Core.Dtos.Responces.User;
using UniMail.Data;
using UniMail.Providers;
using UniMail.Security;
using Ellano.Dependency;
using Authentication = UniMail.Core.Dtos.Requests.Authentication.Authentication;
using ListMailBoxes = UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes;
using System.Net.Mail;

namespace UniMail.WebApis
{
    /// <summary>
    /// The class prefix "api/" joins each action's "UniMail/..." route, so for example
    /// AuthenticateUser is served at api/UniMail/AuthenticateUser.
    /// </summary>
    [Route("api/"), ApiController]
    public class UniMailController : BaseController
    {
        /// <summary>
        /// Set once in the constructor and read by every action; the controller does no validation
        /// or persistence itself, and all checks and response contents come from this provider.
        /// </summary>
        private readonly IMailProvider _mailProvider;
        public UniMailController()
        {
            // Looked up by the key "UniMail" each time the framework constructs the controller, so
            // whatever DependencyConfig registers under that key backs all actions.
            _mailProvider = DependencyConfig.Resolve<IMailProvider>("UniMail");
        }

        #region User Authentications
        [HttpPost, Route("UniMail/AuthenticateUser")]
        public AuthenticateUserResponce AuthenticateUser(Authentication authenticateUser)
        {
            // Neither this action nor CreateUser reads the credential headers; the provider
            // receives only the request DTO.
            return _mailProvider.AuthenticateUser(authenticateUser);
        }
        #endregion User Authentications


        #region User Management
        [HttpPost, Route("UniMail/CreateUser")]
        public ActionResponce CreateUser(UserDetails users)
        {
            return _mailProvider.CreateUser(users);
        }

        [HttpPut, Route("UniMail/LogoutUser")]
        public ActionResponce LogoutUser(string userId)
        {
            // The header credentials identify the caller, and userId names the account to log out.
            var user = GetUser();
            if (user == null)
                return InvalidAutherization();
            // The token is invalidated first. If that fails, its failure response is returned and
            // LogoutUser is never called, so a logout only proceeds after a successful
            // invalidation.
            var invalidAuthToken = _mailProvider.InvalidateAuthToken(user);
            if (invalidAuthToken.success)
            {
                return _mailProvider.LogoutUser(user, userId);
            }
            else
            {
                return invalidAuthToken;
            }
        }

        /// <summary>
        /// Unlike the header-based overload, this one skips token invalidation and passes only the
        /// User bound from the request body.
        /// </summary>
        [HttpPut, Route("UniMail/LogoutUser2")]
        public ActionResponce LogoutUser(User user)
        {
            return _mailProvider.LogoutUser(user);
        }


        [HttpGet, Route("UniMail/ListRegistredUsers")]
        public ListUsers ListRegistredUser()
        {
            // Builds the failure inline because the BaseController helpers return ActionResponce,
            // not ListUsers. Here the text goes in error, while InvalidAutherization puts the same
            // text in message.
            var user = GetUser();
            if (user == null)
                return new ListUsers
                {
                    success = false,
                    error = "Invalid Credentials"
                };
            return _mailProvider.ListRegistredUsers(user);
        }


        [HttpGet, Route("UniMail/GetRegistredUser")]
        public UserInformation GetRegistredUser(string userId)
        {
            // The caller comes from the headers and the looked-up user from userId; the controller
            // adds no checks of its own.
            var user = GetUser();
            return _mailProvider.GetRegistredUser(user, userId);
        }

        [HttpGet, Route("UniMail/GetRegistredUser2")]
        public UserInformation GetRegistredUser(User user)
        {
            return _mailProvider.GetRegistredUser(user);
        }


        [HttpPut, Route("UniMail/UpdateUser")]
        public ActionResponce UpdateUser(string userId, UserUpdate users)
        {
            // requestingUser is whoever sends the headers, and userId is the account being
            // changed; the provider decides whether the first may change the second.
            var requestingUser = GetUser();
            return _mailProvider.UpdateUser(requestingUser, userId, users);
        }

        [HttpPut, Route("UniMail/UpdateUser2")]
        public ActionResponce UpdateUser(UserUpdate users)
        {
            // Without a userId, the provider is given only the caller and the changes.
            var requestingUser = GetUser();
            return _mailProvider.UpdateUser(requestingUser, users);
        }

        [HttpPost, Route("UniMail/CancelUserDeletionTask")]
        public ActionResponce CancelUserDeletionTask(string userId, CancelUserDeletionTask cancelTask)
        {
            // userId comes from the query string and the cancellation details from the body.
            var user = GetUser();
            return _mailProvider.CancelUserDeletionTask(user, userId, cancelTask);
        }

        [HttpDelete, Route("UniMail/DeleteUser")]
        public UserDelete DeleteUser(string userId)
        {
            // Returns the provider's UserDelete type rather than ActionResponce, so failures here
            // use that type's fields.
            var user = GetUser();
            return _mailProvider.DeleteUser(user, userId);
        }
        [HttpDelete, Route("UniMail/DeleteUser2")]
        public UserDelete DeleteUser(User user)
        {
            return _mailProvider.DeleteUser(user);
        }

        /// <summary>
        /// The route is spelled "GetUserIdWithUsename", unlike the method name, and clients must
        /// call it with that spelling.
        /// </summary>
        [HttpGet, Route("UniMail/GetUserIdWithUsename")]
        public ActionResponce GetUserIdWithUsername(string userName)
        {
            var user = GetUser();
            return _mailProvider.GetUserIdWithUsername(user, userName);
        }

        [HttpPost, Route("UniMail/RecalculateUserquota")]
        public UserQuotaCalculation RecalculateUserquota(string userId)
        {
            var user = GetUser();
            return _mailProvider.RecalculateUserquota(user, userId);
        }

        [HttpPost, Route("UniMail/RecalculateQuotaForUsers")]
        public UserQuotaCalculation RecalculateQuotaForUsers()
        {
            // No target id is passed, only the caller, unlike RecalculateUserquota above, which
            // names one user.
            var user = GetUser();
            return _mailProvider.RecalculateQuotaForUsers(user);
        }


        [HttpPost, Route("UniMail/Resetpassword")]
        public Core.Dtos.Responces.User.ResetPassword Resetpassword(string userId, Core.Dtos.Requests.User.ResetPassword resetPassword)
        {
            var user = GetUser();
            return _mailProvider.Resetpassword(user, userId, resetPassword);
        }
        #endregion User Management


        #region MailBox Management
        [HttpPost, Route("UniMail/CreateMailBox")]
        public ActionResponce CreateMailBox(string userId, Core.Dtos.Requests.MailBox.MailBox mailBox)
        {
            var user = GetUser();
            // The mailbox is created for the account named by userId, on behalf of the header
            // caller.
            return _mailProvider.CreateMailBox(user, userId, mailBox);
        }

        [HttpPost, Route("UniMail/CreateMailBox2")]
        public ActionResponce CreateMailBox(Core.Dtos.Requests.MailBox.MailBox mailBox)
        {
            var user = GetUser();
            // Without a userId, only the caller and the mailbox DTO go to the provider.
            return _mailProvider.CreateMailBox(user, mailBox);
        }


        [HttpGet, Route("UniMail/GetMailbox")]
        public Core.Dtos.Responces.MailBox.MailboxInformation GetMailbox(string userId, string mailBoxId)
        {
            var user = GetUser();
            return _mailProvider.GetMailbox(user, userId, mailBoxId);
        }
        [HttpGet, Route("UniMail/GetMailbox2")]
        public Core.Dtos.Responces.MailBox.MailboxInformation GetMailbox(User user, string mailBoxName)
        {
            // The User comes from the request rather than the headers, and the mailbox is
            // identified by name, not id.
            return _mailProvider.GetMailbox(user, mailBoxName);
        }


        [HttpPut, Route("UniMail/UpdateMailbox")]
        public ActionResponce UpdateMailbox(string userId, string mailBoxId, MailBoxUpdate mailBox)
        {
            var user = GetUser();
            return _mailProvider.UpdateMailbox(user, userId, mailBoxId, mailBox);
        }
        [HttpPut, Route("UniMail/UpdateMailbox2")]
        public ActionResponce UpdateMailbox(string mailBoxName, MailBoxUpdate mailBox)
        {
            var user = GetUser();
            // This variant still reads the caller from the headers but identifies the mailbox by
            // name.
            return _mailProvider.UpdateMailbox(user, mailBoxName, mailBox);
        }

        [HttpDelete, Route("UniMail/DeleteMailBox")]
        public ActionResponce DeleteMailBox(string userId, string mailBoxId)
        {
            var user = GetUser();
            // Both ids are needed: mailBoxId is taken as belonging to the account named by userId.
            return _mailProvider.DeleteMailBox(user, userId, mailBoxId);
        }

        [HttpDelete, Route("UniMail/DeleteMailBox2")]
        public ActionResponce DeleteMailBox(User user, string mailBoxName)
        {
            // mailBoxName is the only identifier; there is no userId, and the User is bound from
            // the request.
            return _mailProvider.DeleteMailBox(user, mailBoxName);
        }


        [HttpGet, Route("UniMail/ListOfMailBoxes")]
        public ListMailBoxes ListOfMailBoxes(string userId)
        {
            var user = GetUser();
            // Lists the mailboxes of the account named by userId, not necessarily the caller's
            // own.
            return _mailProvider.ListOfMailBoxes(user, userId);
        }

        [HttpGet, Route("UniMail/ListOfMailBoxes2")]
        public ListMailBoxes ListOfMailBoxes(User user)
        {
            return _mailProvider.ListOfMailBoxes(user);
        }
        #endregion MailBox Management


        #region Message Management
        [HttpPost, Route("UniMail/UploadMessage")]
        public UploadMessageReponse UploadMessage(string userId, string mailBoxId, UploadMessage uploadMessage)
        {
            var user = GetUser();
            // The message is stored in the mailbox given by userId and mailBoxId; the upload DTO
            // comes from the body.
            return _mailProvider.UploadMessage(user, userId, mailBoxId, uploadMessage);
        }
        [HttpPost, Route("UniMail/UploadMessage2")]
        public UploadMessageReponse UploadMessage(string mailBoxName, UploadMessage uploadMessage)
        {
            var user = GetUser();
            // Same upload, but the target mailbox is named rather than given by id, and there is
            // no userId.
            return _mailProvider.UploadMessage(user, mailBoxName, uploadMessage);
        }

        [HttpGet, Route("UniMail/GetMessage")]
        public MessageInformation GetMessage(string userId, string mailBoxId, string messageId)
        {
            var user = GetUser();
            // A message is addressed by three ids: account, mailbox and message.
            return _mailProvider.GetMessage(user, userId, mailBoxId, messageId);
        }
        [HttpGet, Route("UniMail/GetMessage2")]
        public MessageInformation GetMessage(User user, string mailBoxName, string messageId)
        {
            return _mailProvider.GetMessage(user, mailBoxName, messageId);
        }

        [HttpGet, Route("UniMail/ListMessageInMailBox")]
        public ListMesagesInMailBox ListMessageInMailBox(string userId, string mailBoxId)
        {
            var user = GetUser();
            // Lists only the messages in one mailbox, identified by id under userId.
            return _mailProvider.ListMessageInMailBox(user, userId, mailBoxId);
        }

        [HttpGet, Route("UniMail/ListMessageInMailBox2")]
        public ListMesagesInMailBox ListMessageInMailBox(User user, string mailBoxName)
        {
            return _mailProvider.ListMessageInMailBox(user, mailBoxName);
        }


        [HttpPut, Route("UniMail/UpdateMessage")]
        public UpdateMessageResponse UpdateMessage(string userId, string mailBoxId, UpdateMessage updateMessage)
        {
            var user = GetUser();
            // The message to change is identified inside the UpdateMessage body, since only the
            // account and mailbox come from the query.
            return _mailProvider.UpdateMessage(user, userId, mailBoxId, updateMessage);
        }
        [HttpPut, Route("UniMail/UpdateMessage2")]
        public UpdateMessageResponse UpdateMessage(string mailBoxName, UpdateMessage updateMessage)
        {
            var user = GetUser();
            return _mailProvider.UpdateMessage(user, mailBoxName, updateMessage);
        }


        [HttpDelete, Route("UniMail/DeleteMesage")]
        public ActionResponce DeleteMesage(string userId, string mailBoxId, string messageId)
        {
            var user = GetUser();
            // The route is spelled "DeleteMesage", and the provider method uses the same spelling.
            return _mailProvider.DeleteMesage(user, userId, mailBoxId, messageId);
        }
        [HttpDelete, Route("UniMail/DeleteMesage2")]
        public ActionResponce DeleteMailBox(User user, string mailBoxName, string messageId)
        {
            return _mailProvider.DeleteMesage(user, mailBoxName, messageId);
        }


        [HttpGet, Route("UniMail/ListMessageOfUser")]
        public ListMesagesInMailBox ListMessageOfUser(string userId)
        {
            var user = GetUser();
            // Reuses the mailbox listing with a null mailBoxId instead of calling
            // ListMessageOfUser, so the provider's handling of a null mailbox id sets how far this
            // listing reaches.
            return _mailProvider.ListMessageInMailBox(user, userId, null);
        }

        [HttpGet, Route("UniMail/ListMessageOfUser2")]
        public ListMesagesInMailBox ListMessageOfUser(User user)
        {
            // This variant uses the provider's dedicated ListMessageOfUser, so the two
            // "ListMessageOfUser" routes use different provider methods.
            return _mailProvider.ListMessageOfUser(user);
        }

        #endregion Message Management

        #region Submit Message For Delivery

        [HttpPost, Route("UniMail/SubmitMessageForDelivery")]
        public SubmitMessage SubmitMessageForDelivery(string userId, SubmitMessageFordelivery submitMessage)
        {
            var user = GetUser();
            // userId is the account whose message is submitted; the details of what to deliver
            // come from the body.
            return _mailProvider.SubmitMessageForDelivery(user, userId, submitMessage);
        }

        [HttpPost, Route("UniMail/SubmitMessageForDelivery2")]
        public SubmitMessage SubmitMessageForDelivery(SubmitMessageFordelivery submitMessage)
        {
            var user = GetUser();
            // With no userId, the provider gets only the header caller and the submission.
            return _mailProvider.SubmitMessageForDelivery(user, submitMessage);
        }
        #endregion Submit Message For Delivery

        #region Address Management
        [HttpPost, Route("UniMail/CreateAddress")]
        public ActionResponce CreateAddress(string userId, AddAddress userAddress)
        {
            var user = GetUser();
            // The new address is attached to the account named by userId.
            return _mailProvider.CreateAddress(user, userId, userAddress);
        }


        [HttpGet, Route("UniMail/GetAddress")]
        public AddressInformation GetAddress(string userId, string addressId)
        {
            var user = GetUser();
            // addressId is resolved under userId, so the provider can reject an address that
            // belongs to another account.
            return _mailProvider.GetAddress(user, userId, addressId);
        }

        [HttpPut, Route("UniMail/UpdateAddress")]
        public ActionResponce UpdateAddress(string userId, string addressId, UpdateAddress updateAddress)
        {
            var user = GetUser();
            // The account and address come from the query, and the changes from the body.
            return _mailProvider.UpdateAddress(user, userId, addressId, updateAddress);
        }

        [HttpDelete, Route("UniMail/DeleteAddress")]
        public ActionResponce DeleteAddress(string userId, string addressId)
        {
            var user = GetUser();
            return _mailProvider.DeleteAddress(user, userId, addressId);
        }


        [HttpGet, Route("UniMail/ListAddresses")]
        public AddressesList ListAddresses()
        {
            var user = GetUser();
            // Passes a null userId to the same provider method as ListAddressesOfUser. A request
            // to ListAddressesOfUser with no userId query value also binds null, so both routes
            // then make the same call.
            return _mailProvider.ListAddresses(user, null);
        }


        [HttpGet, Route("UniMail/ListAddressesOfUser")]
        public AddressesList ListAddressesOfUser(string userId)
        {
            var user = GetUser();
            // userId comes straight from the query string and is passed unchanged, including null
            // when it is absent.
            return _mailProvider.ListAddresses(user, userId);
        }

        [HttpGet, Route("UniMail/AddressInformation")]
        public AddressInfo AddressInformation(string addressId)
        {
            var user = GetUser();
            // Looked up by addressId alone, with no owning userId, unlike GetAddress.
            return _mailProvider.AddressInformation(user, addressId);
        }
        #endregion Address Management

        #region Forward Management
        [HttpPost, Route("UniMail/CreateForwardAddress")]
        public ActionResponce CreateForwardAddress(ForwardAddress forwardAddress)
        {
            var user = GetUser();
            // The whole forwarding definition comes from the body; there are no query ids.
            return _mailProvider.CreateForwardAddress(user, forwardAddress);
        }

        [HttpGet, Route("UniMail/GetForwardAddressInformation")]
        public ForwardAddressInformation GetForwardAddressInformation(string addressId)
        {
            var user = GetUser();
            // The provider method is spelled GetForwardAddressiInformation; only the route and
            // action name here use the plain spelling.
            return _mailProvider.GetForwardAddressiInformation(user, addressId);
        }

        [HttpPut, Route("UniMail/UpdateForwardAddress")]
        public ActionResponce UpdateForwardAddress(string addressId, UpdateForwardAddress forwardAddress)
        {
            var user = GetUser();
            // addressId picks the forward address, and the body carries the changes.
            return _mailProvider.UpdateForwardAddress(user, addressId, forwardAddress);
        }

        [HttpDelete, Route("UniMail/DeleteForwardAddress")]
        public ActionResponce DeleteForwardAddress(string addressId)
        {
            var user = GetUser();
            // The forward address is removed by id alone, with only the header caller added.
            return _mailProvider.DeleteForwardAddress(user, addressId);
        }
        #endregion Forward Management

        #region Domain Management
        [HttpPut, Route("UniMail/RenameDomain")]
        public Core.Dtos.Responces.Address.RenameDomain RenameDomain(Core.Dtos.Requests.Address.RenameDomain renameDomain)
        {
            var user = GetUser();
            return _mailProvider.RenameDomain(user, renameDomain);
        }
        #endregion Domain Management
        #region mabox address lookup
        [HttpGet, Route("UniMail/CommunicationRegistredAddresses")]
        public CRAddresses CommunicationRegistredAddresses(string userId, string query, string limit)
        {
            var user = GetUser();
            // query and limit arrive as raw query strings and are passed as given; any parsing of
            // limit, or handling of an empty value, is left to the provider.
            return _mailProvider.CommunicationRegistredAddresses(user, userId, query, limit);
        }
        #endregion
    }
}
