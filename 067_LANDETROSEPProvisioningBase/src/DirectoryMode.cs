using System.Runtime.Serialization;

namespace LANDETRO.SEP.Provisioning.Base
{
    /// <summary>
    /// The directory mode used authenticating and access the user's profile.
    /// </summary>
    [DataContract]
    public enum DirectoryMode
    {
        /// <summary>
        /// Directory lookups and authentication using Active Directory (v4.0 compatibility)
        /// </summary>
        [EnumMember]
        AD,
        /// <summary>
        /// Directory lookups and authentication using user database
        /// </summary>
        [EnumMember]
        DS,
        /// <summary>
        /// Directory of a tenant added from the web console
        /// </summary>
        [EnumMember]
        SMO
    }
}
