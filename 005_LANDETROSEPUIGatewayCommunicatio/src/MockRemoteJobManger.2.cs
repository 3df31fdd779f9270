/*
 * Holds optional replacement delegates for RemoteJobManager's remote calls in unit tests.
 * RemoteJobManager.SetupMocksForUnitTests stores one instance in a static field, and most job
 * methods call their matching delegate instead of the WCF service when that delegate is non-null.
 * Fields left null keep the real remote call. The delegates take no parameters, so a mock cannot
 * see the device, tenant or patch arguments of the call it replaces.
 */
using LANDETRO.SEP.Core.PEU.Base;
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Gateway.Communication
{
    public class MockRemoteJobManger
    {
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockAvDelete;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockAvRescan;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockAvRestore;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockAvUpdateDefinitions;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockCheckAgent;
        /// <summary>
        /// DeleteJobs calls this only for its effect and discards the returned ticket.
        /// </summary>
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockDeleteJobs;
        public Func<Dictionary<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket, LANDETRO.SEP.Core.PEU.Base.SEPJob>> MockGetAllDetailedJobs;
        public Func<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>> MockGetAllJobs;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockInstallPatch;
        public Func<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>> MockInstallPatchForGroup;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockRebootDevice;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockShutdownDevice;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockSendMessageToDevice;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockStartAvFullScan;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockStartAvQuickScan;
        public Func<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>> MockStartGroupScan;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockStartScan;
        public Func<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket> MockUninstallPatch;
        public Func<List<LANDETRO.SEP.Core.PEU.Base.SEPJobTicket>> MockUninstallPatchForGroup;
    }
}
