/*
 * Declares the WCF contract for patch status reporting. Agents add patch lists and device
 * summaries, callers update per-host patch status either by patch search or by hash, and reports
 * read patches by status, by scan date range or by date filters. The tenantless operations keep
 * their method names on the wire, while each tenant overload gets its own OperationContract name,
 * since WCF rejects two operations with one name. Several methods are overloaded more than once,
 * so clients identify an operation by its Name, not its C# signature. All operations declare
 * SEPStoreException as a typed fault.
 */
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Utility;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace LANDETRO.SEP.Store.API
{

    [ServiceContract]
    public interface IPatchReporting
    {
        #region backward compatibility
        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        Tuple<List<PatchDescription>, List<PatchInfo>> GetPatchesInfo(PatchSearch patchSearch);

        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        PatchInfo GetPatchInfo(PatchSearch patchSearch);
        
        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        PatchInfo GetPatchInfoForDevice(PatchSearch patchSearch, string deviceName);

        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchInfo> GetPatchesInfoForDevice(string deviceName);

        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchInfo> GetPatchesInfoForGroup(string groupGuid);

        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        void AddPatchesInfo(List<PatchInfo> patchInfo, bool append);

        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchInfo> GetPatchesStatus();
        #endregion

        #region Added for multi-tenancy

        [OperationContract(Name = "GetPatchesByStatusForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchInfo> GetPatchesByStatus(DateTime startDate, DateTime endDate, PatchStatus patchStatus, string tenantName);

        /// <summary>
        /// The wire name GetPatchCountBytStatusForTenant must match exactly on both sides, spelling
        /// included.
        /// </summary>
        [OperationContract(Name = "GetPatchCountBytStatusForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        int GetPatchCountBytStatus(DateTime startDate, DateTime endDate, PatchStatus patchStatus, string tenantName);

        [OperationContract(Name = "GetPatchesByStatusForTenantForReporting")]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchInfo> GetPatchesByStatusForReporting(IEnumerable<SearchDateFilter> dateFilters, PatchStatus patchStatus, string tenantName, string reportOriginatorGuid, IEnumerable<string> deviceHostNames);
        
        /// <summary>
        /// GetPatchesStatus maps to three operations. The tenantless one keeps its method name on
        /// the wire, and the date-range and tenant-only overloads are told apart by
        /// GetPatchesStatusByDateForTenant and GetPatchesStatusForTenant.
        /// </summary>
        [OperationContract(Name = "GetPatchesStatusByDateForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchInfo> GetPatchesStatus(DateTime startScanDate, DateTime endScanDate, string tenantName);

        /// <summary>
        /// If an implementation returns a deferred query, WCF enumerates it only while serializing
        /// the reply, after the method has returned, so errors from the query surface at that
        /// point.
        /// </summary>
        [OperationContract(Name = "GetPatchesStatusForTenantForReporting")]
        [FaultContract(typeof(SEPStoreException))]
        IEnumerable<PatchInfo> GetPatchesStatusForReporting(IEnumerable<SearchDateFilter> dateFilters, string tenantName, string reportOriginatorGuid, IEnumerable<string> deviceHostNames);

        [OperationContract(Name = "GetPatchesStatusForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchInfo> GetPatchesStatus(string tenantName);

        /// <summary>
        /// Here tenantName comes first, whereas the tenantless AddPatchesInfo takes only the list
        /// and the append flag.
        /// </summary>
        [OperationContract(Name = "AddPatchesInfoForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        void AddPatchesInfo(string tenantName, List<PatchInfo> patchInfo, bool append);

        [OperationContract(Name = "UpdatePatchStatusForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        void UpdatePatchStatus(string tenantName, string hostname, PatchStatus status, PatchSearch patchToSearch);

        [OperationContract(Name = "UpdatePatchesStatusForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        void UpdatePatchesStatus(string tenantName, string hostname, PatchStatus status, List<PatchSearch> patchesToSearch);

        /// <summary>
        /// Overloads the PatchSearch form above with a single hash string. The two differ only in
        /// the type of their last parameter, and each has its own wire name.
        /// </summary>
        [OperationContract(Name = "UpdatePatchStatusUsingHashesForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        void UpdatePatchStatus(string tenantName, string hostname, PatchStatus status, string hash);

        [OperationContract(Name = "UpdatePatchesStatusUsingHashesForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        void UpdatePatchesStatus(string tenantName, string hostname, PatchStatus status, List<string> hashes);

        [OperationContract(Name = "AddPatchDeviceSummaryForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        void AddPatchDeviceSummary(string tenantName, PatchDeviceSummary patchSummary);

        [OperationContract(Name = "GetPatchSummaryForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        List<PatchSummary> GetPatchesSummary(string tenantName);

        [OperationContract(Name = "GetLastPatchSummaryDateForTenant")]
        [FaultContract(typeof(SEPStoreException))]
        DateTime GetLastPatchSummaryDate(string tenantName);

        /// <summary>
        /// No Name is set, so the wire name is GetLastScanDateAndVersion. Adding another overload
        /// with this method name would require giving one of the two a Name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPStoreException))]
        Tuple<DateTime, string> GetLastScanDateAndVersion(string device, string tenantName);

        #endregion
    }
}
