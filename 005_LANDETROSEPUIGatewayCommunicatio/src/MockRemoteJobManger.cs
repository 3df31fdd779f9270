using System;
using System.Collections.Generic;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    /// <summary>
    /// to help with testing, a static instance is set with 
    /// some mocked up input
    /// </summary>
    public class MockRemoteJobManger
    {
        /// <summary>
        /// Delete has no result, so its default below is an empty action rather than a value.
        /// </summary>
        public Action MockDeleteJobs;
        public Func<Dictionary<SEPJobTicket, SEPJob>> MockGetAllDetailedJobs;
        public Func<List<SEPJobTicket>> MockGetAllJobs;
        public Func<SEPJobTicket> MockUninstallPatch;
        public Func<List<SEPJobTicket>> MockUninstallPatchForGroup;
        public Func<SEPJobTicket> MockInstallPatch;
        public Func<List<SEPJobTicket>> MockInstallPatchForGroup;
        public Func<SEPJobTicket> MockStartScan;
        public Func<List<SEPJobTicket>> MockStartGroupScan;
        public Func<SEPJobTicket> MockRebootDevice;
        public Func<SEPJobTicket> MockShutdownDevice;
        public Func<SEPJobTicket> MockSendMessageToDevice;
        public Func<SEPJobTicket> MockStartAvFullScan;
        public Func<SEPJobTicket> MockStartAvQuickScan;
        public Func<SEPJobTicket> MockAvUpdateDefinitions;
        public Func<SEPJobTicket> MockCheckAgent;

        public MockRemoteJobManger()
        {
            MockDeleteJobs = () => { };

            // Listing defaults return new, empty collections, so a caller can enumerate them
            // without a null check.
            MockGetAllDetailedJobs = () => new Dictionary<SEPJobTicket, SEPJob>();
            MockGetAllJobs = () => new List<SEPJobTicket>();

            // Single-ticket operations default to null. The group operations differ:
            // uninstall-for-group returns null, while install-for-group and group scan return
            // empty lists.
            MockUninstallPatch = () => null;
            MockUninstallPatchForGroup = () => null;
            MockInstallPatch = () => null;
            MockInstallPatchForGroup = () => new List<SEPJobTicket>();
            
            MockStartScan = () => null;
            MockStartGroupScan = () => new List<SEPJobTicket>();

            MockRebootDevice = () => null;
            MockShutdownDevice = () => null;
            MockSendMessageToDevice = () => null;

            MockStartAvFullScan = () => null;
            MockStartAvQuickScan = () => null;
            MockAvUpdateDefinitions = () => null;

            MockCheckAgent = () => null;
        }
    }
}
