using System;
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Utility;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Contract for patch scan results per host. Patches are addressed by a string hash, by host
    /// name, by PatchSearch criteria or by a numeric key in Update. Cleanup(List&lt;String&gt;)
    /// overloads the base Cleanup methods: it removes rows for the listed unmanaged hosts rather
    /// than removing rows by age or count.
    /// </summary>
    public interface IPatchInfoReportingRepo : IBaseRepo
    {
        /// <summary>
        /// Deletes the patch information matching the id.
        /// </summary>
        /// <param name="hash">The u identifier.</param>
        void DeletePatchesInfo(List<string> hash);

        /// <summary>
        /// Deletes the patch informatino matching the device name.
        /// </summary>
        /// <param name="device">The device.</param>
        void DeletePatchesInfoForDevice(string device);

        /// <summary>
        /// Gets the patches information.
        /// </summary>
        /// <param name="hostnames">The hostnames.</param>
        IEnumerable<PatchInfo> GetPatchesInfo(string[] hostnames);

        /// <summary>
        /// Gets the patches information.
        /// </summary>
        /// <param name="startScanDate">The start scan date.</param>
        /// <param name="endScanDate">The end scan date.</param>
        /// <param name="status">The status.</param>
        /// <param name="hostnames">The hostnames.</param>
        IEnumerable<PatchInfo> GetPatchesInfo(DateTime startScanDate, DateTime endScanDate, PatchStatus status, string[] hostnames);

        /// <summary>
        /// Enumerates patches for reporting, covering a time period and a list of statuses and devices
        /// </summary>
        IEnumerable<PatchInfo> GetPatchesByStatusForReporting(IEnumerable<SearchDateFilter> dateFilters, PatchStatus patchStatus, IEnumerable<string> hostnames);

        /// <summary>
        /// Gets the patches information.
        /// </summary>
        /// <param name="startScanDate">The start scan date.</param>
        /// <param name="endScanDate">The end scan date.</param>
        /// <param name="hostnames">The hostnames.</param>
        IEnumerable<PatchInfo> GetPatchesInfo(DateTime startScanDate, DateTime endScanDate, string[] hostnames);

        /// <summary>
        /// Enumerates patches for reporting, covering a time period and a list of devices
        /// </summary>
        IEnumerable<PatchInfo> GetPatchesInfoForReporting(IEnumerable<SearchDateFilter> dateFilters, IEnumerable<string> hostnames);

        /// <summary>
        /// Gets the patches information.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        IEnumerable<PatchInfo> GetPatchesInfo(string hostname);

        /// <summary>
        /// Gets the patches information.
        /// </summary>
        /// <param name="patchSearch">The patch search.</param>
        IEnumerable<PatchInfo> GetPatchesInfo(PatchSearch patchSearch);

        /// <summary>
        /// Gets all entries of the type PatchInfo that are stored in the repository
        /// </summary>
        IEnumerable<PatchInfo> GetAll(System.Linq.Expressions.Expression<Func<PatchInfo, bool>> match);

        /// <summary>
        /// Gets the patch information.
        /// </summary>
        /// <param name="hash">The u identifier.</param>
        PatchInfo GetPatchInfo(string hash);

        /// <summary>
        /// Gets the first patch information.
        /// </summary>
        /// <param name="patchSearch">The patch search.</param>
        PatchInfo GetFirstPatchInfo(PatchSearch patchSearch);

        /// <summary>
        /// Updates the patch status.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        /// <param name="status">The status.</param>
        /// <param name="patchSearch">The patch search.</param>
        void UpdatePatchStatus(string hostname, PatchStatus status, PatchSearch patchSearch);

        /// <summary>
        /// Updates the patches status.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        /// <param name="status">The status.</param>
        /// <param name="hash">The hash.</param>
        void UpdatePatchStatus(string hostname, PatchStatus status, string hash);

        /// <summary>
        /// Updates an entry based on its identifier.
        /// </summary>
        /// <param name="updated">The new version of the entry, should share the identifier with the older entry.</param>
        /// <param name="key">The identifier of the entry that is to be updated.</param>
        void Update(PatchInfo updated, int key);

        /// <summary>
        /// Gets the last patch scan date.
        /// </summary>
        /// <param name="device">Device hostname</param>
        /// <returns>Tuple of DateTime (date entry was last updated), string (version of SEPUpdater).</returns>
        Tuple<DateTime, string> GetLastScanDateAndVersion(string device);

        /// <summary>
        /// Deletes the patches reported by unmanaged devices.
        /// </summary>
        /// <param name="unmanagedDevices">The list of unmanaged devices</param>
        void Cleanup(List<String> unmanagedDevices);

        /// <summary>
        /// Gets a list with the last host names in the patch reporting repository
        /// </summary>
        List<string> GetDistinctHostNames();

        /// <summary>
        /// Counting counterpart of the GetPatchesInfo overload that filters by scan date range,
        /// status and host names. The values passed here should match that query so that page
        /// totals agree with the listed rows.
        /// </summary>
        int GetPatchCount(System.DateTime startScanDate, System.DateTime endScanDate, PatchStatus patchStatus, string[] hostnames);
    }
}
