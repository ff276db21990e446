namespace UniMail.Core.Dtos.Requests.Address
{
    /// <summary>
    /// <para xml:lang="en">the forward is automatically created when user's address does not exist and SMTP is authenticated with a valid domain</para>
    /// </summary>
    public class UpdateForwardAddress
    {
        /// <summary>
        /// <para>user's forward address email (read-only)</para>
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// <para>display name</para>
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// <para>how many times to forward a email</para>
        /// </summary>
        public int forwards { get; set; }

        /// <summary>
        /// <para>array of tags for the address</para>
        /// </summary>
        public string[] tags { get; set; }

        /// <summary>
        /// <para>flag indicating whether the user has been disabled</para>
        /// </summary>
        public bool forwardedDisabled { get; set; }

        /// <summary>
        /// <para>object containing any custom metadata for the user</para>
        /// </summary>
        public metaDataFA metaData { get; set; }

        /// <summary>
        /// <para>object containing any custom data set by the service ( not available for public interface )</para>
        /// </summary>
        public internalFAData internalData { get; set; }

        /// <summary>
        /// Automatic-reply settings for this forward, replaced as a whole when set.
        /// </summary>
        public AutoReplay autoreply { get; set; }
    } 
}
