using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Enum that set the DaysCriteria used in report job
    /// </summary>
    [DataContract]
    public enum DaysCriteria
    {
        /// <summary>
        /// Zero, so an unset criteria field defaults to NotSet.
        /// </summary>
        [EnumMember]
        NotSet = 0,
        [EnumMember]
        Day = 1,
        [EnumMember]
        WeekDay = 2,
        [EnumMember]
        WeekendDay = 3,
    }
}
