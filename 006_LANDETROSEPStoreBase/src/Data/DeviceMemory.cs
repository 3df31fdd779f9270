using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    /// <summary>
    /// Class that represents a device memory entry.
    /// </summary>
    [DataContract]
    public class DeviceMemory
    {
        /// <summary>
        /// Serialisable total physical memory field.
        /// </summary>
        [DataMember]
        public double TotalPhysicalMemory { get; set; }

        /// <summary>
        /// Serialisable used physical memory property.
        /// </summary>
        [DataMember]
        public double UsedPhysicalMemory { get; set; }
    }
}
