/*
 * Declares the storage contract for Device records: single and bulk adds and updates, lookups by
 * guid, name or guid array, per-group listings, and removal of a device and of its approvals,
 * services and exclusion entries.
 */
using System.Collections.Generic;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;


namespace LANDETRO.SEP.Core.ConfigurationService.Dal
{
    public  interface IDeviceRepository
    {
        void AddDevice(Device device);
        void AddDevices(IEnumerable<Device> devices);
        Device FindDeviceByGuid(string deviceGuid);
        Device FindDeviceByName(string deviceName);
        /// <summary>
        /// Yields IGroupable, the same element type as IGroupRepository.GetChildGroups, so a
        /// group's child devices and child groups can share one sequence.
        /// </summary>
        IEnumerable<IGroupable> GetChildDevices(string groupGuid);
        IEnumerable<Device> GetAllDevices();
        List<string> GetDevicesGuid();
        List<string> GetDevicesGuidByGroup(string groupGuid);
        List<Device> FindDevicesByGuids(string[] devicesGuid);
        void UpdateDevice(Device device);
        void UpdateDevices(IEnumerable<Device> devices);
        void UpdateDiscoveryTimeForDevices(IEnumerable<Device> devices);
        void UpdateDevicesParentGroupBulk(string[] deviceGuids, string parentGuid);
        void RemoveDevice(Device device);

        void RemovePatchApprovalsForDevice(Device device);
        void RemoveServicesForDevice(Device device);
        void RemoveExclusionEntriesForDevice(Device device);

        void Dispose();
    }
} 
