/*
 * Selects which section of system info an agent reports, or All of them. Values are implicit from
 * 0, so All is 7 and DeviceType is 8, and inserting a member shifts every later number.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public enum AgentSystemInfoType
    {
        [EnumMember()]
        OperatingSystem,
        [EnumMember()]
        BIOS,
        [EnumMember()]
        PhysicalMemory,
        [EnumMember()]
        NetworkAdapterConfiguration,
        [EnumMember()]
        Processors,
        [EnumMember()]
        LogicalDisk,
        [EnumMember()]
        UserProfile,
        [EnumMember()]
        All,
        [EnumMember()]
        DeviceType
    }
}
