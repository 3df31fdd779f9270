/*
 * Declares thirty software category values, numbered 0 to 29 in declaration order.
 * OtherApplications is 0 and the default.
 */
using System;

namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum SoftwareCategoryModel
    {
        OtherApplications = 0,
        Antivirus,
        Antiphishing,
        Antispyware,
        Backup,
        DataLossPrevention,
        DeviceAccessControl,
        DiskEncryption,
        Firewall,
        HealthAgent,
        InstantMessenger,
        OperatingSystem,
        PatchManagement,
        PeerToPeer,
        URLFiltering,
        VirtualMachines,
        VPNClient,
        WebBrowser,
        EmailClients,
        Networking,
        OfficeSoftware,
        Remote,
        Security,
        WebServers,
        WebTechnologies,
        /// <summary>
        /// All is 25, neither 0 nor last, and DatabaseServer continues at 26. A member inserted
        /// above this line shifts All's number; appending at the end does not.
        /// </summary>
        All,
        DatabaseServer,
        EnterpriseManagement,
        RemoteControlApp,
        SyncAndShare
    }
}
