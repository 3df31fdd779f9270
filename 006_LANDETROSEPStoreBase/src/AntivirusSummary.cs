using System.Runtime.Serialization;
using System;
namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Represents a summary of Antivirus operations
    /// </summary>
    [DataContract]
    public class AntivirusSummary : Entry
    {
        /// <summary>
        /// Number of Quarantined files
        /// </summary>
        [DataMember]
        public long TotalQuarantined { get; set; }
        /// <summary>
        /// Number of Blocked files
        /// </summary>
        [DataMember]
        public long TotalBlocked { get; set; }
        /// <summary>
        /// Number of Unprocessed files
        /// </summary>
        [DataMember]
        public long TotalUnprocessed { get; set; }
        /// <summary>
        /// Date of summary
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// parameterized constructor
        /// </summary>
        public AntivirusSummary(long totalQuarantined, long totalBlocked, long totalUnprocessed, DateTime date)
        {
            // TotalUnprocessed has a DataMember attribute, so it is set here and crosses
            // the wire with the other counts.
            this.TotalQuarantined = totalQuarantined;
            this.TotalBlocked = totalBlocked;
            this.TotalUnprocessed = totalUnprocessed;
            this.Date = date;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public AntivirusSummary(AntivirusSummary source)
        :this(source.TotalQuarantined, source.TotalBlocked, source.TotalUnprocessed, source.Date)
        {
        }

        //  Empty constructor
        public AntivirusSummary()
        {
        }
    }
}
