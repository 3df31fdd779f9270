/*
 * Data contract for one processor in AgentSystemInfo's Processors list. Every numeric field is
 * nullable, so an unreported width, speed or count stays null.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base.WMI
{
    [DataContract]
    public class Processor
    {
        [DataMember]
        public UInt16? AddressWidth { get; set; }

        [DataMember]
        public UInt32? MaxClockSpeed { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public UInt32? NumberOfCores { get; set; }

        [DataMember]
        public UInt32? NumberOfLogicalProcessors { get; set; }
    }
}
