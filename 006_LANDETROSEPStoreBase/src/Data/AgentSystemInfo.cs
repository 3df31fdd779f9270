/*
 * Data contract mapped to the AgentSystemInfo table that gathers one agent's inventory. Operating
 * system and BIOS details are complex types, so their columns sit inside this row. Memory modules,
 * network adapters, processors, logical disks and user profiles are child lists whose items point
 * back here through AgentSystemInfoId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LANDETRO.SEP.Store.Base.Data
{
    [Table("AgentSystemInfo")]
    [DataContract]
    public class AgentSystemInfo : Entry
    {
        /// <summary>
        /// HostName and DeviceType are marked Required, so validation rejects a record that lacks
        /// either.
        /// </summary>
        [Required]
        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public OperatingSystem OperatingSystem { get; set; }

        [DataMember]
        public BIOS Bios { get; set; }

        [DataMember]
        public List<PhysicalMemory> PhysicalMemory { get; set; }

        [DataMember]
        public List<NetworkAdapterConfiguration> NetworkAdapterConfiguration { get; set; }

        [DataMember]
        public List<Processor> Processors { get; set; }

        [DataMember]
        public List<LogicalDisk> LogicalDisk { get; set; }

        [DataMember]
        public List<UserProfile> UserProfile { get; set; }

        [Required]
        [DataMember]
        public DeviceType DeviceType { get; set; }

    }
}
