/*
 * Serializable entry describing one display adapter: its names, maker, interface, memory, current
 * resolution and serial number.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class DisplayAdapter : Entry
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public string InterfaceType { get; set; }

        /// <summary>
        /// InstalledRam is a plain int, so a missing value reads as 0.
        /// </summary>
        [DataMember]
        public int InstalledRam { get; set; }

        [DataMember]
        public string CurrentResolution { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }
    }
}
