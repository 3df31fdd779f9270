using System.Collections.Generic;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Utility;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Contract for asset tracking snapshots per device. GetRamInfo and GetSoftwareAverageInfo both
    /// read only the last stored report, not a history. Deleting by host name removes that device's
    /// rows, so those aggregates no longer include it.
    /// </summary>
    public interface IAssetTrackingRepo : IBaseRepo
    {
        /// <summary>
        /// Stores the asset tracking information for a certain device
        /// </summary>
        /// <param name="info">The asset tracking information.</param>
        void StoreAssetTrackingInfo(AssetTrackingInfo info);

        /// <summary>
        /// Retries the last asset tracking information for a certain device.
        /// </summary>
        /// <param name="hostName">Hostname of the device.</param>
        AssetTrackingInfo GetAssetTrackingInfo(string hostName);

        /// <summary>
        /// Gets the RAM info based on the last AssetTracking report in the repository.
        /// </summary>
        DeviceMemory GetRamInfo();

        /// <summary>
        /// Gets the average software installed based on the last AssetTracking report in the repository.
        /// </summary>
        SoftwareAverageInfo GetSoftwareAverageInfo();

        /// <summary>
        /// Deletes the data in the asset tracking table for the specified hostname.
        /// </summary>
        /// <param name="hostName">Hostname of the device to be deleted.</param>
        void DeleteAssetTrackingInfo(string hostName);

        /// <summary>
        /// Enumerates AssetTrackingInfo objects for reporting, filtering by dates and devices
        /// </summary>
        IEnumerable<AssetTrackingInfo> GetAssetTrackingInfoForReporting(IEnumerable<SearchDateFilter> dateFilters, IEnumerable<string> deviceHostNames);
    }
}
