/*
 * Records one drive's name, file system and space figures. Hardware links it back to the owning
 * AssetTrackingHardware, and the long sizes read 0 when unset.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class Drive : Entry
    {
        [DataMember]
        public AssetTrackingHardware Hardware { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public long TotalSpace { get; set; }		
        [DataMember]
        public long FreeSpace { get; set; }		
        [DataMember]
        public string FileSystem { get; set; }
        
    }
}
