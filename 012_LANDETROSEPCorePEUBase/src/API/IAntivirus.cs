/*
 * WCF contract for antivirus work on devices: scans, definition updates, and rescan, restore or
 * delete of a listed item. Calls for a single device answer with one job ticket, and calls for
 * lists of devices or for groups answer with a list of tickets. Every operation declares the same
 * fault type, so failures reach WCF clients as typed faults.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.Antivirus;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU antivirus service: queues scans, definition updates and threat actions. Overloads carry their own operation names.
    /// </summary>
    [ServiceContract]
    public interface IAntivirus
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket RunPolicyQuickScan(string deviceName, string tenantName);

        /// <summary>
        /// This operation has no Name, so WCF exposes it as QuickScan. The list overload must keep
        /// a different Name because WCF rejects a contract in which two operations share one name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket QuickScan(string deviceName, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket RunPolicyFullScan(string deviceName, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket FullScan(string deviceName, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket UpdateDefinitions(string deviceName, string tenantName);

        /// <summary>
        /// Changing this Name changes the operation that clients call, so generated proxies must be
        /// updated with it.
        /// </summary>
        [OperationContract(Name = "QuickScanDevices")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> QuickScan(List<string> deviceNames, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> QuickGroupScan(string groupGuid, string tenantName);

        [OperationContract(Name = "QuickGroupsScan")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> QuickGroupScan(List<string> groupGuids, string tenantName);

        [OperationContract(Name = "FullScanDevices")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> FullScan(List<string> deviceNames, string tenantName);

        [OperationContract(Name = "FullGroupsScan")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> FullGroupScan(List<string> groupGuids, string tenantName);

        /// <summary>
        /// This single-group overload keeps the default name FullGroupScan, which is why the list
        /// overload above is named FullGroupsScan.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> FullGroupScan(string groupGuid, string tenantName);

        [OperationContract(Name = "UpdateDevicesDefinitions")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> UpdateDefinitions(List<string> deviceNames, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> UpdateGroupDefinitions(string groupGuid, string tenantName);

        [OperationContract(Name = "UpdateGroupsDefinitions")]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> UpdateGroupDefinitions(List<string> groupGuids, string tenantName);

        /// <summary>
        /// Rescan, Restore and Delete share this signature: device, tenant, daldarioId and an
        /// AVType list type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket Rescan(string deviceName, string tenantName, string daldarioId, AVType avListType);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket Restore(string deviceName, string tenantName, string daldarioId, AVType avListType);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket Delete(string deviceName, string tenantName, string daldarioId, AVType avListType);

    }
}
