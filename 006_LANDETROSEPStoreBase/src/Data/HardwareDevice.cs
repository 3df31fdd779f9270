/*
 * Serializable entry for one hardware device, with its asset tracking hardware value, descriptive
 * strings, class GUID, white status, vendor and serial number.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class HardwareDevice : Entry
    {
        [DataMember]
        public AssetTrackingHardware Hardware { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        /// <summary>
        /// ClassGuid is stored as a string, so no GUID format is checked.
        /// </summary>
        [DataMember]
        public string ClassGuid { get; set; }

        [DataMember]
        public WhiteStatus WhiteStatus { get; set; }

        [DataMember]
        public string Vendor { get; set; }

        [DataMember]
        public string SerialNumber {get; set; }
    }
}
