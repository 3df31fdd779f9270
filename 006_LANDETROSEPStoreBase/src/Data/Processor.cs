/*
 * One processor of an agent system, with optional address width, clock speed, core count and
 * logical processor count.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class Processor : Entry
    {
        /// <summary>
        /// Owner key and reference are not serialized.
        /// </summary>
        public int AgentSystemInfoId { get; set; }
        public AgentSystemInfo SystemInfo { get; set; }

        [DataMember]
        public short? AddressWidth { get; set; }
        [DataMember]
        public int? MaxClockSpeed { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int? NumberOfCores { get; set; }
        [DataMember]
        public int? NumberOfLogicalProcessors { get; set; }
    }
}
