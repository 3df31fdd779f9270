/*
 * One memory module of an agent system, holding only its optional capacity and the link back to
 * its owner.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class PhysicalMemory : Entry
    {
        public int AgentSystemInfoId { get; set; }
        public AgentSystemInfo SystemInfo { get; set; }

        [DataMember]
        public long? Capacity { get; set; }

    }
}
