using System.Runtime.Serialization;
namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Defines the two Access Control types that can be applied to a user
    /// </summary>
    [DataContract]
    public enum AccessControlType
    {
        /// <summary>
        /// The access to the specified objects is both allowed and denied
        /// </summary>
        [EnumMember]
        Both = 0,

        /// <summary>
        /// The access to the specified objects is allowed
        /// </summary>
        [EnumMember]
        Allow,

        /// <summary>
        /// The access to the specified objects is denied
        /// </summary>
        [EnumMember]
        Deny,

        /// <summary>
        /// Access type not known
        /// </summary>
        [EnumMember]
        Unknown,

        /// <summary>
        /// Device access modes of the console's report options
        /// </summary>
        [EnumMember]
        DenyAll,
        [EnumMember]
        AllowAll,
        [EnumMember]
        AllowOnly
    }
}
