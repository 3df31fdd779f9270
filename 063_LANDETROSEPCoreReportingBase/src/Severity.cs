using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Enum that defines the severity of a specific threat that is used inside the Antivirus software.
    /// </summary>
    [DataContract]
    public enum Severity
    {
        /// <summary>
        /// Low
        /// </summary>
        [EnumMember]
        Low,

        /// <summary>
        /// Moderate
        /// </summary>
        [EnumMember]
        Moderate,
        
        /// <summary>
        /// Critical
        /// </summary>
        [EnumMember]
        Critical,

        /// <summary>
        /// Severity not known
        /// </summary>
        [EnumMember]
        Unknown
    }
}
