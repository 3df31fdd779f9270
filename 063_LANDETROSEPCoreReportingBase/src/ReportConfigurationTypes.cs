using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Lists the available different types of reports, displayed in the dashboard view
    /// </summary>
    [DataContract]
    public enum ReportConfigurationTypes
    {
        /// <summary>
        /// The report has been generated and downloaded as a file
        /// </summary>
        [EnumMember]
        Generated,

        /// <summary>
        /// The report configuration is scheduled to run in the future
        /// </summary>
        [EnumMember]
        Scheduled,
        
        /// <summary>
        /// The report has shared access by other users
        /// </summary>
        [EnumMember]
        Shared,

        /// <summary>
        /// The report configuration is marked as favourite
        /// </summary>
        [EnumMember]
        Favourite,

        /// <summary>
        /// The report configuration is created by current user and is not scheduled
        /// </summary>
        [EnumMember]
        Custom
    }
}
