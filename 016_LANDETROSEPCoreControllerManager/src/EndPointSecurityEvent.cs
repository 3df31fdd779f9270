using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    /// <summary>
    /// Device-access event from endpoint security, reported to callback clients as a list.
    /// </summary>
    [DataContract]
    public class EndPointSecurityEvent
    {
        [DataMember]
        public string ComputerName { get; set; }
        /// <summary>
        /// The timestamp is a double, not a DateTime. Its unit and epoch are not set here, so it
        /// must be read the same way the sender writes it.
        /// </summary>
        [DataMember]
        public double MessageTimestamp { get; set; }
        [DataMember]
        public MessageType MessageType { get; set; }
        [DataMember]
        public string RequestedAccess { get; set; }
        [DataMember]
        public int ProcessId { get; set; }
        [DataMember]
        public Destination Destination { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string DevicePath { get; set; }
        [DataMember]
        public string ApplicationName { get; set; }
        [DataMember]
        public string DeviceClassName { get; set; }
        [DataMember]
        public string DeviceClassDescription { get; set; }
        /// <summary>
        /// Enum members must match on both sides. An unknown value fails deserialization.
        /// </summary>
        [DataMember]
        public DeviceCategory CategoryName { get; set; }
        [DataMember]
        public string DeviceDescription { get; set; }
        [DataMember]
        public DevicePort ConnectivityPort { get; set; }
        [DataMember]
        public string ProductVendorName { get; set; }
        [DataMember]
        public string ProductId { get; set; }
        [DataMember]
        public string ProductSerial { get; set; }
        [DataMember]
        public string ProductName { get; set; }
        [DataMember]
        public string PolicyGuid { get; set; }

        /// <summary>
        /// Identifies which tenant the event belongs to.
        /// </summary>
        [DataMember]
        public string TenantName { get; set; }
    }
}
