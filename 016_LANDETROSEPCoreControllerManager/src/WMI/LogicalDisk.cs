/*
 * Data contract describing one logical disk in AgentSystemInfo's list. Its numeric fields are
 * nullable, so an unreported drive type, size or free space is null rather than 0; size and free
 * space are unsigned 64-bit.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base.WMI
{
    [DataContract]
    public class LogicalDisk
    {
        [DataMember]
        public UInt32? DriveType { get; set; }

        [DataMember]
        public string FileSystem { get; set; }

        [DataMember]
        public UInt64? FreeSpace { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public UInt64? Size  { get; set; }

        [DataMember]
        public string VolumeName  { get; set; }
    }
}
