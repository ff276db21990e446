using System.Collections.Generic;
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
using UniMail.Security;
using Ellano.Dependency;
using Authentication = UniMail.Core.Dtos.Requests.Authentication.Authentication;
using ListMailBoxes = UniMail.Core.Dtos.Responces.MailBox.ListMailBoxes;

namespace UniMail.Providers
{
    /// <summary>
    /// <para xml:lang="en">Represents mail services providers from ellano</para>
    /// </summary>
    public interface IMailProvider : IResolvable
    { 
        #region -- Users section --

        #region ** ALTERATIONS **
        // Create a user.
        ActionResponce CreateUser(UserDetails user);

        // Update a user.
        ActionResponce UpdateUser(global::UniMail.Security.User user, string userId, UserUpdate userUpdate);
        /// <summary>
        /// Overloads without a userId act on the user passed in, where the others take the target
        /// user's ID separately.
        /// </summary>
        ActionResponce UpdateUser(global::UniMail.Security.User user, UserUpdate userUpdate);

        // Delete a user.
        UserDelete DeleteUser(global::UniMail.Security.User user, string userId);
        /// <summary>
        /// Without a userId, the user being signed in is the one deleted.
        /// </summary>
        UserDelete DeleteUser(global::UniMail.Security.User user);

        // Cancel a user deletion task.
        ActionResponce CancelUserDeletionTask(global::UniMail.Security.User user, string userId, CancelUserDeletionTask cancelTask);

        // Invalidate a user&rsquo;s authorization tokens, forcibly logging the user out of all systems.
        ActionResponce LogoutUser(global::UniMail.Security.User user, string userId);
        /// <summary>
        /// Logs out the user passed in rather than a user picked by ID.
        /// </summary>
        ActionResponce LogoutUser(global::UniMail.Security.User user);

        #endregion

        #region ** UTILITY OPERATIONS **
        //Find a user&rsquo;s ID based on their username
        ActionResponce GetUserIdWithUsername(global::UniMail.Security.User user, string userName);

        // Recalculate the disk usage for a user
        UserQuotaCalculation RecalculateUserquota(global::UniMail.Security.User user, string userId);

        //Start a recalculation of the disk usage for all users.
        UserQuotaCalculation RecalculateQuotaForUsers(global::UniMail.Security.User user);
        #endregion

        #region ** QUERIES **
        // List registered users
        ListUsers ListRegistredUsers(global::UniMail.Security.User user);

        // Get information on a registered user
        UserInformation GetRegistredUser(global::UniMail.Security.User user, string userId);
        /// <summary>
        /// Returns the user passed in, not a user looked up by ID.
        /// </summary>
        UserInformation GetRegistredUser(global::UniMail.Security.User user);
       
        #endregion

        #region ** PASSWORD OPERATIONS **
        /// <summary>
        /// Both the request and the response are named ResetPassword, so each is written with its
        /// full namespace.
        /// </summary>
        UniMail.Core.Dtos.Responces.User.ResetPassword Resetpassword(global::UniMail.Security.User user, string userId, UniMail.Core.Dtos.Requests.User.ResetPassword resetPassword);
        #endregion

        #endregion

        #region -- Authentication --
        /// <summary>
        /// The only member here that takes no User; it is how a caller first gets one.
        /// </summary>
        AuthenticateUserResponce AuthenticateUser(Authentication authentication);
        /// <summary>
        /// Invalidates only the token of the user passed in, where LogoutUser invalidates every
        /// token the user holds.
        /// </summary>
        ActionResponce InvalidateAuthToken(global::UniMail.Security.User user);
        #endregion

        #region -- Mailboxes section --

        #region ** ALTERATIONS **
        // Create a mailbox to store a user&rsquo;s email messages
        ActionResponce CreateMailBox(global::UniMail.Security.User user, string userId, MailBox mailBox);
        /// <summary>
        /// Mailbox overloads without a userId work for the user passed in; those that look a
        /// mailbox up take its name rather than its ID.
        /// </summary>
        ActionResponce CreateMailBox(global::UniMail.Security.User user, MailBox mailBox);

        // Update the name or metadata for a mailbox.
        ActionResponce UpdateMailbox(global::UniMail.Security.User user, string userId, string mailBoxId, MailBoxUpdate mailBox);

        // Update the name or metadata for a mailbox.
        ActionResponce UpdateMailbox(global::UniMail.Security.User user, string mailBoxName, MailBoxUpdate mailBox);

        // Delete a mailbox containing a user’s messages.
        ActionResponce DeleteMailBox(global::UniMail.Security.User user, string userId, string mailBoxId);
        /// <summary>
        /// Picks the mailbox by name, so it is only as exact as the names are unique.
        /// </summary>
        ActionResponce DeleteMailBox(global::UniMail.Security.User user, string mailBoxName);
        #endregion


        #region ** QUERIES **

        // Get information for a specific mailbox
        MailboxInformation GetMailbox(global::UniMail.Security.User user, string userId, string mailBoxId);
        /// <summary>
        /// Looks the mailbox up by name for the user passed in.
        /// </summary>
        MailboxInformation GetMailbox(global::UniMail.Security.User user, string mailBoxName);

        // List the properties of each of a user’s different mailboxes.
        ListMailBoxes ListOfMailBoxes(global::UniMail.Security.User user, string userId);
        /// <summary>
        /// Lists the mailboxes of the user passed in.
        /// </summary>
        ListMailBoxes ListOfMailBoxes(global::UniMail.Security.User user);
        #endregion
        #endregion

        #region -- Messages section --

        #region ** ALTERATIONS **
        // Upload an email message to the specified mailbox
        UploadMessageReponse UploadMessage(global::UniMail.Security.User user, string userId, string mailBoxId, UploadMessage uploadMessage);
        /// <summary>
        /// Picks the mailbox by name rather than by ID.
        /// </summary>
        UploadMessageReponse UploadMessage(global::UniMail.Security.User user, string mailBoxName, UploadMessage uploadMessage);

        // Update an email message to the specified mailboxn
        UpdateMessageResponse UpdateMessage(global::UniMail.Security.User user, string userId, string mailBoxId, UpdateMessage updateMessage);
        /// <summary>
        /// Picks the mailbox by name rather than by ID.
        /// </summary>
        UpdateMessageResponse UpdateMessage(global::UniMail.Security.User user, string mailBoxName, UpdateMessage updateMessage);

        // Delete a mail message from the given mailbox
        ActionResponce DeleteMesage(global::UniMail.Security.User user, string userId, string mailBoxId, string messageId);
        /// <summary>
        /// The message ID is looked up within the mailbox that has this name.
        /// </summary>
        ActionResponce DeleteMesage(global::UniMail.Security.User user, string mailBoxName, string messageId);

        // Submit an email message for delivery.
        SubmitMessage SubmitMessageForDelivery(global::UniMail.Security.User user, string userId, SubmitMessageFordelivery submitMessage);
        /// <summary>
        /// Sends as the user passed in.
        /// </summary>
        SubmitMessage SubmitMessageForDelivery(global::UniMail.Security.User user, SubmitMessageFordelivery submitMessage);
        #endregion


        #region ** QUERIES **
        // Get information for a specific message
        MessageInformation GetMessage(global::UniMail.Security.User user, string userId, string mailBoxId, string messageId);
        /// <summary>
        /// The message ID is looked up within the mailbox that has this name.
        /// </summary>
        MessageInformation GetMessage(global::UniMail.Security.User user, string mailBoxName, string messageId);

        // List the messages in a mailbox
        ListMesagesInMailBox ListMessageInMailBox(global::UniMail.Security.User user, string userId, string mailBoxId);
        /// <summary>
        /// Picks the mailbox by name rather than by ID.
        /// </summary>
        ListMesagesInMailBox ListMessageInMailBox(global::UniMail.Security.User user, string mailBoxName);

        // List the messages of a user
        ListMesagesInMailBox ListMessageOfUser(global::UniMail.Security.User user);
        #endregion
        #endregion

        #region -- Addresses section --

        #region ** ALTERATIONS **
        // Create an address
        ActionResponce CreateAddress(global::UniMail.Security.User user, string userId, AddAddress userAddress);
        // Update an address
        ActionResponce UpdateAddress(global::UniMail.Security.User user, string userId, string addressId, UpdateAddress updateAddress);
        // remove an address
        ActionResponce DeleteAddress(global::UniMail.Security.User user, string userId, string addressId);
        #endregion

        #region ** QUERIES **
        // Get an address’ information.
        AddressInformation GetAddress(global::UniMail.Security.User user, string userId, string addressId);
        // List the user’s addresses.
        AddressesList ListAddresses(global::UniMail.Security.User user, string userId);
        // Retrieve address information, without knowing the address ID, userId or containerId
        AddressInfo AddressInformation(global::UniMail.Security.User user, string addressId);
 
        #region -- Forward address section --
        #region ** ALTERATIONS **
        // Create a forward
        ActionResponce CreateForwardAddress(global::UniMail.Security.User user, ForwardAddress forwardAddress);
        // Update a forward
        ActionResponce UpdateForwardAddress(global::UniMail.Security.User user, string addressId, UpdateForwardAddress forwardAddress);
        // remove a forward
        ActionResponce DeleteForwardAddress(global::UniMail.Security.User user, string addressId);

        // Bulk rename forward addresses
        UniMail.Core.Dtos.Responces.Address.RenameDomain RenameDomain(global::UniMail.Security.User user, UniMail.Core.Dtos.Requests.Address.RenameDomain renameDomain);
        #endregion

        #region ** QUERIES **
        // Get a forward’s information.
        ForwardAddressInformation GetForwardAddressiInformation(global::UniMail.Security.User user, string addressId);
        #endregion

        #region ** Communication registred address **
        /// <summary>
        /// The limit is passed as a string, so parsing and range checks rest with the back end.
        /// </summary>
        CRAddresses CommunicationRegistredAddresses(global::UniMail.Security.User user, string userId, string query, string limit);
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
