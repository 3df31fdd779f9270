/*
 * Offers asset tracking over WCF. Two calls take no arguments and return memory and
 * software-average figures, one reads a device's inventory, and two queue audit jobs and hand back
 * SEPJobTickets that IJob can follow. Any operation may fail with a SEPPEUException fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU asset-tracking service: reads a device's inventory and queues audits.
    /// </summary>
    [ServiceContract]
    public interface IAssetTracking
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        DeviceMemory GetRamInfo();

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SoftwareAverageInfo GetSoftwareAverageInfo();

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        AssetTrackingInfo GetAssetTrackingInfo(string device, string tenantName);

        /// <summary>
        /// Queues an audit of one device and returns at once; the audit's progress is read by
        /// passing the returned ticket to IJob.GetJobStatus.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        SEPJobTicket StartScanAssetTracking(string device, string tenantName);

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        List<SEPJobTicket> StartGroupScanAssetTracking(string groupGuid, string tenantName);

    }
}
