/*
 * Protobuf-net contracts that each mirror one WMI class, so an agent's hardware and operating
 * system data can travel inside SystemInfo. Every member is a string, a list or a nullable value
 * type, so a property that was not read stays null and is left off the wire instead of arriving as
 * 0. Tags are numbered per class from 1, and changing one breaks reading data written with the old
 * number.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace AgentFramework.WMI
{
    // The WMI classes of an agent's computer, with the properties the server reads.

    [ProtoContract(Name = @"BIOS")]
    [Serializable]
    public class BIOS
    {
        [ProtoMember(1)] public string caption;
        [ProtoMember(2)] public string manufacturer;
        [ProtoMember(3)] public string name;
        [ProtoMember(4)] public DateTime? releaseDate;
        [ProtoMember(5)] public string serialNumber;
    }

    [ProtoContract(Name = @"LogicalDisk")]
    [Serializable]
    public class LogicalDisk
    {
        /// <summary>
        /// These members are nullable, so a disk with an unknown type, size or free space stays
        /// null instead of showing 0.
        /// </summary>
        [ProtoMember(1)] public uint? driveType;
        [ProtoMember(2)] public string fileSystem;
        [ProtoMember(3)] public ulong? freeSpace;
        [ProtoMember(4)] public string name;
        [ProtoMember(5)] public ulong? size;
        [ProtoMember(6)] public string volumeName;
    }

    [ProtoContract(Name = @"NetworkAdapterConfiguration")]
    [Serializable]
    public class NetworkAdapterConfiguration
    {
        /// <summary>
        /// This is a list because one adapter can hold several addresses; it is null when none were
        /// read.
        /// </summary>
        [ProtoMember(1)] public List<string> ipAddress;
        [ProtoMember(2)] public string description;
        [ProtoMember(3)] public string macAddress;
    }

    [ProtoContract(Name = @"OperatingSystem")]
    [Serializable]
    public class OperatingSystem
    {
        [ProtoMember(1)] public string buildNumber;
        [ProtoMember(2)] public string caption;
        [ProtoMember(3)] public string csName;
        [ProtoMember(4)] public string osArchitecture;
        [ProtoMember(5)] public ushort? servicePackMajorVersion;
        [ProtoMember(6)] public ushort? servicePackMinorVersion;
        [ProtoMember(7)] public string systemDrive;
    }

    [ProtoContract(Name = @"PhysicalMemory")]
    [Serializable]
    public class PhysicalMemory
    {
        /// <summary>
        /// SystemInfo keeps a list of these, so total memory is the sum of capacity over the list,
        /// skipping null entries.
        /// </summary>
        [ProtoMember(1)] public ulong? capacity;
    }

    [ProtoContract(Name = @"Processor")]
    [Serializable]
    public class Processor
    {
        [ProtoMember(1)] public ushort? addressWidth;
        [ProtoMember(2)] public uint? maxClockSpeed;
        [ProtoMember(3)] public string name;
        [ProtoMember(4)] public uint? numberOfCores;
        [ProtoMember(5)] public uint? numberOfLogicalProcessors;
    }

    [ProtoContract(Name = @"UserProfile")]
    [Serializable]
    public class UserProfile
    {
        [ProtoMember(1)] public DateTime? lastUseTime;
        [ProtoMember(2)] public string sID;
    }
}
