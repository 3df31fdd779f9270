/*
 * Serializable entry for one storage device, covering its names, maker, interface, media type,
 * partition count and mounted partitions, size and serial number.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class StorageDevice : Entry
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string InterfaceType { get; set; }

        [DataMember]
        public MediaType MediaType { get; set; }

        [DataMember]
        public int PartitionsCount { get; set; }

        /// <summary>
        /// MountedPartitions is a single string, kept separate from the PartitionsCount number.
        /// </summary>
        [DataMember]
        public string MountedPartitions { get; set; }

        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }
    }
}
