/*
 * Serializable tally of blocked and allowed device alerts for one date.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    [DataContract]
    public class DeviceAlertSummary
    {
        [DataMember]
        public int TotalBlocked { get; set; }

        [DataMember]
        public int TotalAllowed { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        /// Fills all three values at once.
        /// </summary>
        public DeviceAlertSummary(int totalBlocked, int totalAllowed, DateTime date)
        {
            this.TotalBlocked = totalBlocked;
            this.TotalAllowed = totalAllowed;
            this.Date = date;
        }

        /// <summary>
        /// Parameterless constructor for callers and serializers that set the properties
        /// afterwards.
        /// </summary>
        public DeviceAlertSummary()
        {

        }
    }
}
