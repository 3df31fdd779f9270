using System;
using System.Runtime.Serialization;
namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Enum that defines each Software category: Antivirus, Firewall, Any software that is not listed anywhere else, etc.)
    /// </summary>
    [DataContract]
    public enum SoftwareCategories
    {
        /// <summary>
        /// Any software that is not listed anywhere else. This is the catchall category for any application.
        /// </summary>
        [EnumMember]
        OtherApplications = 0,

        /// <summary>
        /// The Antivirus category includes all antivirus software. This software must be capable of finding and removing viruses.
        /// </summary>
        [EnumMember]
        Antivirus = 1,

        /// <summary>
        /// Antiphishing.
        /// </summary>
        [EnumMember]
        Antiphishing = 2,

        /// <summary>
        /// Antispyware.
        /// </summary>
        [EnumMember]
        Antispyware = 3,

        /// <summary>
        /// Any backup software.
        /// </summary>
        [EnumMember]
        Backup = 4,

        /// <summary>
        /// Data loss prevention software.
        /// </summary>
        [EnumMember]
        DataLossPrevention = 5,

        /// <summary>
        /// Device Control software.
        /// </summary>
        [EnumMember]
        DeviceAccessControl = 6,

        /// <summary>
        /// Disk Encryption software.
        /// </summary>
        [EnumMember]
        DiskEncryption = 7,

        /// <summary>
        /// This category includes any firewall software, including the built-in firewalls of Windows Security Center.
        /// </summary>
        [EnumMember]
        Firewall = 8,

        /// <summary>
        /// HealthAgent.
        /// </summary>
        [EnumMember]
        HealthAgent = 9,

        /// <summary>
        /// InstantMessenger.
        /// </summary>
        [EnumMember]
        InstantMessenger = 10,

        /// <summary>
        /// This category identifies the Microsoft operating system.
        /// </summary>
        [EnumMember]
        OperatingSystem = 11,

        /// <summary>
        /// PatchManagement.
        /// </summary>
        [EnumMember]
        PatchManagement = 12,

        /// <summary>
        /// PeerToPeer.
        /// </summary>
        [EnumMember]
        PeerToPeer = 13,

        /// <summary>
        /// URLFiltering.
        /// </summary>
        [EnumMember]
        URLFiltering = 14,

        /// <summary>
        /// Virtual machine software.
        /// </summary>
        [EnumMember]
        VirtualMachines = 15,

        /// <summary>
        /// VPN Clients.
        /// </summary>
        [EnumMember]
        VPNClient = 16,

        /// <summary>
        /// Category includes any web browser including Internet Explorer, Firefox, and Safari.
        /// </summary>
        [EnumMember]
        WebBrowser = 17,

        /// <summary>
        /// Software categories of the console's report options
        /// </summary>
        [EnumMember]
        EmailClients = 18,
        [EnumMember]
        Networking = 19,
        [EnumMember]
        OfficeSoftware = 20,
        [EnumMember]
        Remote = 21,
        [EnumMember]
        Security = 22,
        [EnumMember]
        WebServers = 23,
        [EnumMember]
        WebTechnologies = 24,
        [EnumMember]
        All = 25,
        [EnumMember]
        DatabaseServer = 26,
        [EnumMember]
        EnterpriseManagement = 27,
        [EnumMember]
        RemoteControlApp = 28,
        [EnumMember]
        SyncAndShare = 29,
    }
}
