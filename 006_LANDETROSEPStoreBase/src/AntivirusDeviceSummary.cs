/*
 * Carries per-device antivirus counts of quarantined, blocked and unprocessed items, with a device
 * name and a date, on top of the Id and Timestamp inherited from Entry. The parameterized
 * constructor copies its five arguments straight into the properties, and the empty one leaves
 * them at their defaults.
 */
using System;
using System.Runtime.Serialization;
namespace LANDETRO.SEP.Store.Base
{
    /// <summary>
    /// Represents a summary of Antivirus Devices
    /// </summary>
    [DataContract]
    public class AntivirusDeviceSummary : Entry
    {
        [DataMember]
        public long TotalQuarantined { get; set; }
        [DataMember]
        public long TotalBlocked { get; set; }
        [DataMember]
        public long TotalUnprocessed { get; set; }
        [DataMember]
        public string DeviceName { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        /// <summary>
        /// parameterized constructor
        /// </summary>
        public AntivirusDeviceSummary(long totalQuarantined, long totalBlocked, long totalUnprocessed, string deviceName, DateTime date)
        {
            // No range check is made, so negative counts are stored as given.
            this.TotalQuarantined = totalQuarantined;
            this.TotalBlocked = totalBlocked;
            this.TotalUnprocessed = totalUnprocessed;

            this.DeviceName = deviceName;

            this.Date = date;
        }

        //  Empty constructor
        public AntivirusDeviceSummary()
        {
        }
    }

}
