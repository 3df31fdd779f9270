/*
 * Offers patch management over WCF as queued jobs. Each call returns a SEPJobTicket, or a list of
 * them for the group calls, which can be followed through IJob. Every install or uninstall names
 * its patch by digest, title and date. Failures come back as SEPPEUException faults.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU patch-management service: queues scans, policy runs and patch installs.
    /// </summary>
    [ServiceContract]
    public interface IPatchManagement
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket RunPolicy(string policyGuid, string device, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket StartScan(string device, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> StartGroupScanMissingPatches(string groupGuid, string tenantName);

        /// <summary>
        /// Takes several group GUIDs in one call but returns one flat list of tickets, so the list
        /// itself does not show which group a ticket came from.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> StartGroupsScanMissingPatches(List<string> groupGuids, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket InstallPatch(String patchDigest, string patchTitle, DateTime patchDate, string device, string tenantName);

        /// <summary>
        /// The group variant returns several tickets for one patch, so each queued job can be
        /// followed on its own.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> InstallPatchForGroup(String patchDigest, string patchTitle, DateTime patchDate, string groupGuid, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket UninstallPatch(String patchDigest, string patchTitle, DateTime patchDate, string device, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> UninstallPatchForGroup(String patchDigest, string patchTitle, DateTime patchDate, string groupGuid, string tenantName);

    }
}
