/*
 * Data contract that gathers one machine's operating system, BIOS, memory modules, network
 * adapters, processors, logical disks, user profiles and device type into a single serializable
 * object. Parts that can repeat are lists, and nothing here initializes them, so any part may be
 * null.
 */
using LANDETRO.SEP.Core.ControllerManager.Base.WMI;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public class AgentSystemInfo
    {

        [DataMember]
        public OperatingSystem OperatingSystem { get; set; }

        [DataMember]
        public BIOS Bios { get; set; }

        [DataMember]
        public System.Collections.Generic.List<PhysicalMemory> PhysicalMemory { get; set; }

        [DataMember]
        public System.Collections.Generic.List<NetworkAdapterConfiguration> NetworkAdapterConfiguration { get; set;}

        [DataMember]
        public System.Collections.Generic.List<Processor> Processors { get; set; }

        [DataMember]
        public System.Collections.Generic.List<LogicalDisk> LogicalDisk { get; set; }

        [DataMember]
        public System.Collections.Generic.List<UserProfile> UserProfile { get; set; }

        /// <summary>
        /// Left unset, this is 0, which is DeviceType.DC, not NotAvailable (-1).
        /// </summary>
        [DataMember]
        public DeviceType Type { get; set;}
    }
}
