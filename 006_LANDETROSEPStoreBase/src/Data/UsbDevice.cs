/*
 * Describes one USB device as a serializable record; Hardware links it to the owning
 * AssetTrackingHardware. WhiteStatus is an enum value that reads as its zero member when unset.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class UsbDevice : Entry
    {
        [DataMember]
        public AssetTrackingHardware Hardware { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Manufacturer { get; set; }
        [DataMember]
        public string ClassGuid { get; set; }
        [DataMember]
        public WhiteStatus WhiteStatus { get; set; }
        [DataMember]
        public string Vendor { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        
    }
}
