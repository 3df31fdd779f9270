using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Contract for device access alerts. Counts are grouped either by AccessStatus (allowed or
    /// blocked) or by DeviceCategory. HideDeviceAlert takes the identifiers of alert records, not
    /// of devices, despite the parameter name deviceIds.
    /// </summary>
    public interface IEndPointControlDvcAcccessRepo : IBaseRepo
    {
        /// <summary>
        /// Stores an entry in the repository.
        /// </summary>
        /// <param name="entry">The entry to be stored.</param>
        void StoreDeviceAccessEntry(Store.Base.Data.EndpointControl.DeviceAccessAlert entry);

        /// <summary>
        /// Gets a array of alert for device access category grouped by status: allowed or blocked
        /// </summary>
        /// <returns>A dictionary of device access status by count of alterts</returns>
        Dictionary<AccessStatus, int> GetAccessAlertCount();

        /// <summary>
        /// Gets a array of alert for device access category grouped by device type
        /// </summary>
        /// <returns>A dictionary of device category by count of alterts</returns>
        Dictionary<DeviceCategory, int> GetDeviceUsageCount();

        /// <summary>
        /// Gets most recent device alerts.
        /// </summary>
        /// <returns>A list with the detailed info for each of the most recent device usage attempts by all users and all devices</returns>
        List<DeviceAlertSummary> GetDeviceAlertSummary(DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Hides the device alert.
        /// </summary>
        /// <param name="deviceIds">Device alert identifiers.</param>
        void HideDeviceAlert(List<int> deviceIds);
    }
}
