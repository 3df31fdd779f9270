/*
 * Holds the device list of a configuration object and exposes the add, lookup, move, update and
 * remove operations on it, all of which read and change the one list behind the Devices property.
 * Adds match devices by FriendlyName, ignoring case, so a name already present is not added twice,
 * while lookups, moves and removals by string match Guid, AgentId or FriendlyName, also ignoring
 * case. Each overload that takes GUID strings resolves them to Device objects first and then hands
 * off to the overload that takes objects. Bad arguments and unknown GUIDs are reported through
 * Logger.Warn under the CAT category, and the call returns without throwing or changing anything
 * for that item.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    [DataContract]
    public class CSDevices : CSObject
    {
        /// <summary>
        /// Backing list for Devices; every operation in this class reads and changes this one list
        /// in place.
        /// </summary>
        private List<Device> devices;

        [DataMember]
        public List<Device> Devices
        {
            get
            {
                return devices;
            }

            // A null assignment is ignored and the current list is kept.
            set
            {
                if (value == null)
                {
                    return;
                }
                devices = value;
            }
        }

        /// <summary>
        /// Category tag passed with every Logger message from this class.
        /// </summary>
        private const string CAT = "CSDevices";

        public CSDevices()
        {
            // Starts with an empty list, so the methods below can read and add to it right away.
            devices = new List<Device>();
        }

        public CSDevices(List<Device> devices)
        {
            this.Devices = devices;
        }

        /// <summary>
        /// Adds a device to the collection
        /// </summary>
        /// <param name="device">A device</param>
        public void AddDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("AddDevice: device cannot be null", CAT);
                return;
            }

            // Existing entries with a null or empty FriendlyName never match, and an incoming
            // device with a null name matches nothing, so unnamed devices are always appended.
            Device existingDev = Devices.FirstOrDefault(d => !string.IsNullOrEmpty(d.FriendlyName) ? d.FriendlyName.Equals(device.FriendlyName, System.StringComparison.InvariantCultureIgnoreCase) : false);
            if (existingDev == null)
            {
                Devices.Add(device);
            }
            else
            {
                // On a match the incoming device is dropped and nothing is copied from it; only
                // the stored entry's EntityChanged flag is cleared. Example: with "PC-01" stored,
                // adding "pc-01" leaves one entry, now marked unchanged.
                existingDev.EntityChanged = false;
            }
        }

        /// <summary>
        /// Adds multiple devices to the collection
        /// </summary>
        /// <param name="pDevices">A collection of devices</param>
        public void AddMany(IEnumerable<Device> pDevices)
        {
            if (pDevices == null)
            {
                Logger.Warn("AddMany: devices cannot be null", CAT);
                return;
            }

            // New devices are held here and appended only after the loop, so every lookup inside
            // the loop searches only the devices stored before this call.
            List<Device> newDevices = new List<Device>();
            foreach (Device device in pDevices)
            {
                // Same FriendlyName match as AddDevice, ignoring case.
                var existingDev = Devices.FirstOrDefault(d => !string.IsNullOrEmpty(d.FriendlyName) ? d.FriendlyName.Equals(device.FriendlyName, System.StringComparison.InvariantCultureIgnoreCase) : false);
                if (existingDev != null)
                {
                    existingDev.EntityChanged = false;
                    // For a match, the stored entry keeps its own data and takes only identifiers
                    // from the incoming device: its Id, plus the Ids of its nested service
                    // statuses and patch approvals.
                    existingDev.Id = device.Id;
                    if (existingDev.ServiceStatuses != null)
                    {
                        existingDev.ServiceStatuses.ForEach(ss =>
                        {
                            // Service statuses are paired by equal Service; stored statuses with
                            // no partner keep their Id.
                            ServiceStatus matchingServiceStatus = device.ServiceStatuses.FirstOrDefault(dss => dss.Service == ss.Service);
                            if (matchingServiceStatus != null)
                            {
                                ss.Id = matchingServiceStatus.Id;
                            }
                        });
                    }

                    if (existingDev.PatchApprovals != null && device.PatchApprovals != null)
                    {
                        existingDev.PatchApprovals.ForEach(pa =>
                        {
                            // Patch approvals are paired by Guid, ignoring case, and the incoming
                            // approval's Id is copied onto the stored one.
                            PatchApproval matchingPatchApprovals = device.PatchApprovals.FirstOrDefault(existingPa => existingPa.Guid.Equals(pa.Guid, System.StringComparison.InvariantCultureIgnoreCase));
                            if (matchingPatchApprovals != null)
                            {
                                pa.Id = matchingPatchApprovals.Id;
                            }
                        });
                    }
                }

                // Incoming devices that share a name are also deduplicated among themselves.
                // Example: adding "A", "a" and "B" to an empty list stores "A" and "B".
                if (existingDev == null && newDevices.FirstOrDefault(d => !string.IsNullOrEmpty(d.FriendlyName) ? d.FriendlyName.Equals(device.FriendlyName, System.StringComparison.InvariantCultureIgnoreCase) : false) == null)
                {
                    newDevices.Add(device);
                }
            }

            // Appends the unmatched devices in the order they arrived.
            Devices.AddRange(newDevices);
        }

        /// <summary>
        /// Finds a device by GUID
        /// </summary>
        /// <param name="deviceGuid">Device GUID</param>
        /// <returns>Device or null if not found</returns>
        public Device FindDeviceByGuid(string deviceGuid)
        {
            if (string.IsNullOrEmpty(deviceGuid))
            {
                Logger.Warn("FindDeviceByGuid: deviceGuid must not be null or empty", CAT);
                return null;
            }

            // Returns the first device whose Guid matches, ignoring case; a device with a null
            // Guid simply does not match.
            return Devices.FirstOrDefault(d => deviceGuid.Equals(d.Guid, System.StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Finds a device by agent id
        /// </summary>
        /// <param name="agentId">Agent id</param>
        /// <returns>Device or null if not found</returns>
        public Device FindDeviceByAgentId(string agentId)
        {
            if (string.IsNullOrEmpty(agentId))
            {
                Logger.Warn("FindDeviceByAgentId: agentId must not be null or empty", CAT);
                return null;
            }

            // Same first-match rule as FindDeviceByGuid, applied to AgentId.
            return Devices.FirstOrDefault(d => agentId.Equals(d.AgentId, System.StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Finds a device by name
        /// </summary>
        /// <param name="deviceName">Device name</param>
        /// <returns>Device or null if not found</returns>
        public Device FindDeviceByName(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                Logger.Warn("FindDeviceByName: deviceName must not be null or empty", CAT);
                return null;
            }

            // Same first-match rule, applied to FriendlyName.
            return Devices.FirstOrDefault(d => deviceName.Equals(d.FriendlyName, System.StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Moves a device
        /// </summary>
        /// <param name="deviceGuid">Device GUID</param>
        /// <param name="destinationGroupGuid">Destination group GUID</param>
        public void MoveDevice(string deviceGuid, string destinationGroupGuid)
        {
            if (string.IsNullOrEmpty(deviceGuid))
            {
                Logger.Warn("MoveDevice: deviceGuid must not be null or empty", CAT);
                return;
            }

            if (string.IsNullOrEmpty(destinationGroupGuid))
            {
                Logger.Warn("MoveMultipleDevices: destinationGroupGuid must not be null or empty", CAT);
                return;
            }

            // Resolves the GUID, ignoring case, to the first stored device, then passes it to the
            // overload below, which checks the destination again.
            Device device = Devices.FirstOrDefault(d => d.Guid.Equals(deviceGuid, System.StringComparison.InvariantCultureIgnoreCase));

            if (device == null)
            {
                Logger.Warn("MoveDevice: Device with GUID [{0}] was not found", CAT, deviceGuid);
                return;
            }

            MoveDevice(device, destinationGroupGuid);
        }

        /// <summary>
        /// Moves a device
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="destinationGroupGuid">Destination group GUID</param>
        public void MoveDevice(Device device, string destinationGroupGuid)
        {
            if (device == null)
            {
                Logger.Warn("MoveDevice: device cannot be null", CAT);
                return;
            }

            // The before and after log lines print "null" in place of any missing name or GUID.
            Logger.Info("+++MoveDevice() device: {0} {1} -> {2}", CAT, device.FriendlyName == null ? "null" : device.FriendlyName, device.ParentGuid == null ? "null" : device.ParentGuid, destinationGroupGuid == null ? "null" : destinationGroupGuid);
            if (string.IsNullOrEmpty(destinationGroupGuid))
            {
                Logger.Warn("MoveMultipleDevices: destinationGroupGuid must not be null or empty", CAT);
                return;
            }

            // Moving only rewrites ParentGuid; the device keeps its place in the list.
            device.ParentGuid = destinationGroupGuid;
            Logger.Info("---MoveDevice() device: {0} {1} -> {2}", CAT, device.FriendlyName == null ? "null" : device.FriendlyName, device.ParentGuid == null ? "null" : device.ParentGuid, destinationGroupGuid == null ? "null" : destinationGroupGuid);
        }

        /// <summary>
        /// Moves multiple devices
        /// </summary>
        /// <param name="deviceGuids">Device GUIDs</param>
        /// <param name="destinationGroupGuid">Destination group GUID</param>
        public void MoveDevicesBulk(IEnumerable<string> deviceGuids, string destinationGroupGuid)
        {
            List<Device> devicesToBeMoved = new List<Device>();

            if (deviceGuids == null)
            {
                Logger.Warn("MoveDevicesBulk: deviceGuids cannot be null", CAT);
                return;
            }

            if (string.IsNullOrEmpty(destinationGroupGuid))
            {
                Logger.Warn("MoveDevicesBulk: destinationGroupGuid must not be null or empty", CAT);
                return;
            }

            // Unknown GUIDs are logged and skipped, so the remaining devices are still moved.
            foreach (string deviceGuid in deviceGuids)
            {
                Device device = Devices.FirstOrDefault(d => d.Guid.Equals(deviceGuid, System.StringComparison.InvariantCultureIgnoreCase));

                if (device == null)
                {
                    Logger.Warn("MoveDevicesBulk: Device with GUID [{0}] was not found", CAT, deviceGuid);
                }
                else
                {
                    devicesToBeMoved.Add(device);
                }
            }

            // Hands the resolved devices to the overload below; an input that matches nothing
            // gives an empty list and no change.
            this.MoveDevicesBulk(devicesToBeMoved, destinationGroupGuid);
        }

        /// <summary>
        /// Moves multiple devices
        /// </summary>
        /// <param name="pDevices">Devices</param>
        /// <param name="destinationGroupGuid">Destination group GUID</param>
        public void MoveDevicesBulk(IEnumerable<Device> pDevices, string destinationGroupGuid)
        {
            if (pDevices == null)
            {
                Logger.Warn("MoveDevicesBulk: devices cannot be null", CAT);
                return;
            }

            if (string.IsNullOrEmpty(destinationGroupGuid))
            {
                Logger.Warn("MoveDevicesBulk: destinationGroupGuid must not be null or empty", CAT);
                return;
            }

            foreach (Device device in pDevices)
            {
                // Every given device is repointed, whether or not it is held in this collection.
                device.ParentGuid = destinationGroupGuid;
            }
        }

        /// <summary>
        /// Updates a device
        /// </summary>
        /// <param name="device">Device</param>
        public void UpdateDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("UpdateDevice: device cannot be null", CAT);
                return;
            }

            // Unlike the add methods, this name match uses plain string equality, so case must
            // agree exactly.
            var existingDevice = Devices.FirstOrDefault(d => d.FriendlyName != null && d.FriendlyName.Equals(device.FriendlyName));
            if (existingDevice != null)
            {
                // Removing and then adding moves the replacement to the end of the list. Example:
                // updating B in [A, B, C] gives [A, C, B'].
                this.Devices.Remove(existingDevice);
                this.Devices.Add(device);
            }
            else
            {
                Logger.Warn("UpdateDevice: device [{0}] not found", CAT, device.FriendlyName);
            }
        }

        /// <summary>
        /// Updates multiple devices in the collection
        /// </summary>
        /// <param name="pDevices">A collection of devices</param>
        public void UpdateMany(IEnumerable<Device> pDevices)
        {
            if (pDevices == null)
            {
                Logger.Warn("UpdateMany: devices cannot be null", CAT);
                return;
            }

            foreach (Device device in pDevices)
            {
                // Each device is handled on its own, so null or unmatched items are logged and the
                // rest still update.
                UpdateDevice(device);
            }
        }

        /// <summary>
        /// Removes a device from the collection
        /// </summary>
        /// <param name="device">Device</param>
        public void RemoveDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("RemoveDevice: device cannot be null", CAT);
                return;
            }

            // List.Remove drops only the first entry it finds equal; a device that is not held is
            // ignored without a warning.
            Devices.Remove(device);
        }

        /// <summary>
        /// Removes a device from the collection
        /// </summary>
        /// <param name="deviceGuid">Device GUID</param>
        public void RemoveDevice(string deviceGuid)
        {
            if (string.IsNullOrEmpty(deviceGuid))
            {
                Logger.Warn("RemoveDevice: deviceGuid must not be null or empty", CAT);
                return;
            }

            // Resolves the GUID to the first stored device, ignoring case, then removes it through
            // the object overload.
            Device device = Devices.FirstOrDefault(d => d.Guid.Equals(deviceGuid, System.StringComparison.InvariantCultureIgnoreCase));

            if (device == null)
            {
                Logger.Warn("RemoveDevice: Device with GUID [{0}] was not found", CAT, deviceGuid);
                return;
            }

            RemoveDevice(device);
        }

        /// <summary>
        /// Removes multiple devices from the collection
        /// </summary>
        /// <param name="pDevices">A collection of devices</param>
        public void RemoveManyDevices(IEnumerable<Device> pDevices)
        {
            if (pDevices == null)
            {
                Logger.Warn("RemoveManyDevices: devices cannot be null", CAT);
                return;
            }

            foreach (Device device in pDevices)
            {
                Devices.Remove(device);
            }
        }

        /// <summary>
        /// Removes multiple devices from the collection
        /// </summary>
        /// <param name="deviceGuids">A collection of device identifiers</param>
        public void RemoveManyDevices(IEnumerable<string> deviceGuids)
        {
            // Devices are collected first and removed only after every GUID has been looked up.
            List<Device> devicesToBeRemoved = new List<Device>();

            if (deviceGuids == null)
            {
                Logger.Warn("RemoveManyDevices: devices cannot be null", CAT);
                return;
            }

            foreach (string deviceGuid in deviceGuids)
            {
                Device device = Devices.FirstOrDefault(d => d.Guid.Equals(deviceGuid, System.StringComparison.InvariantCultureIgnoreCase));

                if (device == null)
                {
                    Logger.Warn("RemoveManyDevices: Device with GUID [{0}] was not found", CAT, deviceGuid);
                }
                else
                {
                    devicesToBeRemoved.Add(device);
                }
            }

            // Hands off to the object overload, which removes each resolved device.
            RemoveManyDevices(devicesToBeRemoved);
        }

        /// <summary>
        /// Get the devices that belongs to a group
        /// </summary>
        /// <param name="groupGuid">Group Guid</param>
        /// <returns>Returns a collection of device</returns>
        public IEnumerable<Device> GetDevicesForGroup(string groupGuid)
        {
            if (string.IsNullOrEmpty(groupGuid))
            {
                Logger.Warn("GetDevicesForGroup: groupGuid must not be null or empty", CAT);
                return Enumerable.Empty<Device>();
            }

            // Where is deferred, so the result reflects the list at the time it is enumerated, and
            // changing Devices during that enumeration makes the list enumerator throw.
            return Devices.Where(d => d.ParentGuid.Equals(groupGuid, System.StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
