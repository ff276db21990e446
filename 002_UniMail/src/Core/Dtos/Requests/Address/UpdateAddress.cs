namespace UniMail.Core.Dtos.Requests.Address
{
    /// <summary>
    /// Request body for changing an existing address of a user.
    /// </summary>
    public class UpdateAddress
    {
        // Main attributes
        //****************
        /// <summary>
        /// <para xml:lang="en">user's email address</para>
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// <para xml:lang="en">username</para>
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// <para xml:lang="en">array of tags for the user</para>
        /// </summary>
        public string[] tags { get; set; }

        /// <summary>
        /// <para xml:lang="en">flag indicating if this is the main address</para>
        /// </summary>
        public bool main { get; set; }

        /// <summary>
        /// <para xml:lang="en">object containing any custom metadata for the addregss</para>
        /// </summary>
        public object metaData { get; set; }

        /// <summary>
        /// <para xml:lang="en">object containing any custom data set by the service ( not available for public interface )</para>
        /// </summary>
        public object internalData { get; set; }
    }
}
