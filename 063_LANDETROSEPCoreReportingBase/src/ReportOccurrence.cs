using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Defines how often a scheduled report occurs
    /// </summary>
    [DataContract]
    public enum ReportOccurrence
    {
        /// <summary>
        /// The never
        /// </summary>
        [EnumMember]
        Never,
        /// <summary>
        /// The once
        /// </summary>
        [EnumMember]
        Once,
        /// <summary>
        /// The daily
        /// </summary>
        [EnumMember]
        Daily,
        /// <summary>
        /// The weekly
        /// </summary>
        [EnumMember]
        Weekly,
        /// <summary>
        /// The monthly starting
        /// </summary>
        [EnumMember]
        MonthlyStarting,
        /// <summary>
        /// The monthly ending
        /// </summary>
        [EnumMember]
        MonthlyEnding
    }
}
