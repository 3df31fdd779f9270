/*
 * Serializable snapshot of physical and virtual memory totals and their free amounts, each held as
 * an int.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class Memory : Entry
    {
        [DataMember]
        public int PhysicalMemory { get; set; }

        [DataMember]
        public int FreePhysicalMemory { get; set; }

        [DataMember]
        public int VirtualMemory { get; set; }

        [DataMember]
        public int FreeVirtualMemory { get; set; }

    }
}
