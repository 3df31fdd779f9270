using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Defines the location/stages that a specific threat can be.
    /// </summary>
    [DataContract]
    public enum Location
    {
        /// <summary>
        /// All threat locations
        /// </summary>
        [EnumMember]
        All = 0,
        
        /// <summary>
        /// in quarantine
        /// </summary>
        [EnumMember]
        Quarantine,  
        
        /// <summary>
        /// in the blocked items folder.
        /// </summary>
        [EnumMember]
        Blocked,
        
        /// <summary>
        /// in the deleted table in the database.
        /// </summary>
        [EnumMember]
        Deleted,

        /// <summary>
        /// Not yet handled - to be processed logs
        /// </summary>
        [EnumMember]
        Unprocessed,

        /// <summary>
        /// Restored back to their original location
        /// </summary>
        [EnumMember]
        Restored,

        /// <summary>
        /// Where the detected object was stored
        /// </summary>
        [EnumMember]
        EmailExchange,
        [EnumMember]
        EndpointDrive,
        [EnumMember]
        EndpointEmailExchange,
        [EnumMember]
        EndpointNetworkShare,
        [EnumMember]
        SharePoint,

        /// <summary>
        /// Threat locations of the console's report options
        /// </summary>
        [EnumMember]
        Active,
        [EnumMember]
        Other,
        [EnumMember]
        Logging,
        [EnumMember]
        Exclusions
    }    
}
