using System.Collections.Generic;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Contract for patch summaries per device. Its Cleanup and GetDistinctHostNames mirror those
    /// in IPatchInfoReportingRepo, so both stores are usually pruned with the same list of
    /// unmanaged hosts.
    /// </summary>
    public interface IPatchSummaryReportingRepo : IBaseRepo
    {
        /// <summary>
        /// Takes no filter, so it returns the summary for every device in the store.
        /// </summary>
        List<PatchDeviceSummary> GetPatchDevicesSummary();
        /// <summary>
        /// Gets the last patch summary date.
        /// </summary>
        /// <returns>The <see cref="System.DateTime"/> of last patch summary.</returns>
        System.DateTime GetLastPatchSummaryDate();

        /// <summary>
        /// Deletes the summary of patches reported by unmanaged devices.
        /// </summary>
        /// <param name="unmanagedDevices">The list of unmanaged devices.</param>
        void Cleanup(List<string> unmanagedDevices);

        /// <summary>
        /// Gets a list with the last host names in the patch reporting repository
        /// </summary>
        List<string> GetDistinctHostNames();
    }
}
