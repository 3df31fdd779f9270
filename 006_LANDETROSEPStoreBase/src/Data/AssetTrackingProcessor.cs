/*
 * Describes one processor as a serializable record; Hardware points back to the
 * AssetTrackingHardware whose Processors list holds it, and Speed reads 0 when unset.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class AssetTrackingProcessor : Entry
    {
        [DataMember]
        public AssetTrackingHardware Hardware { get; set; }
        [DataMember]
        public string Vendor { get; set; }
        [DataMember]
        public string Model { get; set; }
        [DataMember]
        public int Speed { get; set; }
        [DataMember]
        public string Flags { get; set; }
        [DataMember]
        public string Description { get; set; }
        
    }
}
