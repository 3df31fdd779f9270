/*
 * Protobuf contract for the system information an agent reports. It holds one object each for the
 * operating system and BIOS, lists for memory modules, network adapters, processors, disks and
 * user profiles, and a device type code.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace AgentFramework
{
    /// <summary>
    /// System information of an agent's computer; only the parts asked for are filled.
    /// </summary>
    [ProtoContract(Name = @"SystemInfo")]
    [Serializable]
    public class SystemInfo
    {
        /// <summary>
        /// Zero is NotAvailable, so a message without tag 8 reads back as NotAvailable.
        /// </summary>
        public enum DeviceType
        {
            NotAvailable = 0,
            DC = 1,
            Server = 2,
            Workstation = 3
        }

        [ProtoMember(1, Name = @"operatingSystem")]
        public WMI.OperatingSystem operatingSystem;
        [ProtoMember(2, Name = @"bios")]
        public WMI.BIOS bios;
        [ProtoMember(3, Name = @"physicalMemory")]
        public List<WMI.PhysicalMemory> physicalMemory;
        [ProtoMember(4, Name = @"networkAdapterConfiguration")]
        public List<WMI.NetworkAdapterConfiguration> networkAdapterConfiguration;
        [ProtoMember(5, Name = @"processor")]
        public List<WMI.Processor> processor;
        [ProtoMember(6, Name = @"logicalDisk")]
        public List<WMI.LogicalDisk> logicalDisk;
        [ProtoMember(7, Name = @"userProfile")]
        public List<WMI.UserProfile> userProfile;
        [ProtoMember(8, Name = @"deviceType", DataFormat = DataFormat.TwosComplement)]
        public DeviceType deviceType;
    }
}
