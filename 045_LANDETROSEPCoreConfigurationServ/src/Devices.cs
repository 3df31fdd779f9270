using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Dal;

namespace LANDETRO.SEP.Core.ConfigurationService.Business
{
    /// <summary>
    /// Class that handle the network devices.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class Devices : IDisposable
    {
        #region Private members
        /// <summary>
        /// Both repositories are owned by this object and are disposed together in Dispose,
        /// including ones passed in through the first constructor.
        /// </summary>
        private IDeviceRepository devRepository;
        private IGroupRepository grpRepository;

        // Log category
        private const string CAT = "ConfigurationValidation";

        #endregion

        #region Constructors
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="deviceRepo">Repository used to access the devices in the datastore.</param>
        /// <param name="groupRepo">Repository used to access the groups in the datastore.</param>
        public Devices(IDeviceRepository deviceRepo, IGroupRepository groupRepo)
        {
            // Arguments are stored as given with no null check, so a null repository only fails
            // later, at the first call that uses it.
            this.devRepository = deviceRepo;
            this.grpRepository = groupRepo;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="connectionString">Connectiong string used to open the datastore.</param>
        public Devices(string connectionString)
        {
            // Both repositories are opened from the same connection string, so devices and groups
            // here always come from one datastore.
            this.devRepository = new DeviceRepository(connectionString);
            this.grpRepository = new GroupRepository(connectionString);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a list with all of the network 
        /// devices registered with the configuration
        /// service, no matter which group they belong to.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public virtual List<Device> DeviceList
        {
            // Every read of this property goes to the repository and builds a new list, so adding
            // to or removing from the returned list changes nothing stored.
            get { return this.devRepository.GetAllDevices().ToList(); }
            // Assigning the property writes every device in the value through the repository;
            // changing an item in a list read earlier does nothing until it is assigned back.
            set { this.devRepository.UpdateDevices(value); }
        }
        #endregion

        #region Methods

        // Device-related methods

        /// <summary>
        /// Adds a device to the parent group in the database.
        /// </summary>
        /// <param name="device">The device to add.</param>
        public virtual void AddDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("AddDevice: device cannot be null", CAT);
                return;
            }
            this.devRepository.AddDevice(device);
        }

        /// <summary>
        /// Adds a list of devices to their 
        /// respective parent group in the database.
        /// </summary>
        /// <param name="devices">The list of devices to add.</param>
        public virtual void AddDevices(IEnumerable<Device> devices)
        {
            // Unlike AddDevice, there is no null check here, so a null sequence goes straight to
            // the repository.
            this.devRepository.AddDevices(devices);
        }

        /// <summary>
        /// Finds a device with the given GUID.
        /// </summary>
        /// <param name="deviceGuid">The GUID of the device to find.</param>
        /// <returns>The device with the given GUID.</returns>
        public Device FindDevicebyGuid(string deviceGuid)
        {
            if (string.IsNullOrEmpty(deviceGuid))
            {
                Logger.Warn("FindDeviceByGuid: deviceGuid must not be null or empty", CAT);
                return null;
            }
            return this.devRepository.FindDeviceByGuid(deviceGuid);
        }

        /// <summary>
        /// Finds all the devices with the given GUIDs.
        /// </summary>
        /// <param name="devicesGuid">The GUIDs of the devices to find.</param>
        /// <returns>The devices with the given GUIDs.</returns>
        public List<Device> FindDevicesByGuids(string[] devicesGuid)
        {
            // The GUID array is passed on as given; a null or empty array is not checked or logged
            // here.
            return this.devRepository.FindDevicesByGuids(devicesGuid);
        }

        /// <summary>
        /// Finds a device with the given name.
        /// </summary>
        /// <param name="deviceName">The name of the device to find.</param>
        /// <returns>The device with the given name.</returns>
        public virtual Device FindDevice(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                Logger.Warn("FindDevice: deviceName must not be null or empty", CAT);
                return null;
            }
            return this.devRepository.FindDeviceByName(deviceName);
        }

        /// <summary>
        /// Gets the parent group of the device with the given GUID.
        /// </summary>
        /// <param name="deviceGuid">The GUID of the device to search.</param>
        /// <returns>The parent group of the device with the given GUID.</returns>
        public Group GetDeviceParent(string deviceGuid)
        {
            if (string.IsNullOrEmpty(deviceGuid))
            {
                Logger.Warn("GetDeviceParent: deviceGuid must not be null or empty", CAT);
                return null;
            }
            // The lookup goes through FindDevicebyGuid, so an unknown GUID returns null here
            // instead of throwing.
            Device d = this.FindDevicebyGuid(deviceGuid);
            if (d == null)
            {
                Logger.Warn("GetDeviceParent: Device with GUID {0} was not found", CAT, deviceGuid);
                return null;
            }
            // The parent is looked up by the device's ParentGuid, and that value is not checked
            // here for being empty.
            return this.grpRepository.FindGroupByGuid(d.ParentGuid);
        }

        /// <summary>
        /// Update device data.
        /// </summary>
        /// <param name="device">The device with updated data.</param>
        public virtual void UpdateDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("UpdateDevice: device cannot be null", CAT);
                return;
            }
            this.devRepository.UpdateDevice(device);
        }

        /// <summary>
        /// Update devices' data.
        /// </summary>
        /// <param name="devices">A list of devices with updated data.</param>
        public virtual void UpdateDevices(IEnumerable<Device> devices)
        {
            if (devices == null)
            {
                Logger.Warn("UpdateDevices: devices cannot be null", CAT);
                return;
            }
            this.devRepository.UpdateDevices(devices);
        }

        /// <summary>
        /// Moves a set of devices to the destination group.
        /// </summary>
        /// <param name="devicesGuid">The GUIDs of the devices to move.</param>
        /// <param name="destinationGroupGuid">The GUID of the destination group.</param>
        public void MoveDevicesFromGroupToGroup(string[] devicesGuid, string destinationGroupGuid)
        {
            Logger.Info(">> MoveDevicesFromGroupToGroup", CAT);
            try
            {
                // The whole set is moved in a single bulk repository call, with no check that the
                // destination group exists.
                this.devRepository.UpdateDevicesParentGroupBulk(devicesGuid, destinationGroupGuid);
                Logger.Info("<< MoveDevicesFromGroupToGroup", CAT);
            }
            catch (Exception e)
            {
                // Only the message is logged here, and the exception is rethrown so a caller can
                // tell a failed move from a successful one.
                Logger.Error("MoveDevicesFromGroupToGroup error {0}", CAT, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Retrieves all the device guids that belong to a group.
        /// </summary>
        /// <param name="groupGuid">The guid of the group.</param>
        /// <returns>A new list of device guids.</returns>
        public List<string> GetDevicesGuidByGroup(string groupGuid)
        {
            Logger.Info(">> GetDevicesGuidByGroup", CAT);
            try
            {
                // The group GUID is not checked before the query; a null or empty value goes to
                // the repository.
                List<string> retval = this.devRepository.GetDevicesGuidByGroup(groupGuid);
                Logger.Info("<< GetDevicesGuidByGroup", CAT);
                return retval;
            }
            catch (Exception e)
            {
                Logger.Error("GetDevicesGuidByGroup error {0}", CAT, e.Message);
                // Null means the query threw; it is not the same as an empty list, which means the
                // group has no devices.
                return null;
            }
        }

        /// <summary>
        /// Removes the device from the database.
        /// </summary>
        /// <param name="device">The device to remove.</param>
        public void RemoveDevice(Device device)
        {
            if (device == null)
            {
                Logger.Warn("RemoveDevice: device cannot be null", CAT);
                return;
            }
            this.devRepository.RemoveDevice(device);
        }

        /// <summary>
        /// Removes patch approvals entry for device
        /// </summary>
        /// <param name="device">The device</param>
        public void RemovePatchApprovalsForDevice(Device device)
        {
            if (device == null)
            {
                // Unlike most null checks in this class, this one logs at Info level, not Warn.
                Logger.Info("RemovePatchApprovalsForDevice: device cannot be null", CAT);
                return;
            }
            this.devRepository.RemovePatchApprovalsForDevice(device);
        }

        /// <summary>
        /// Removes service entries for device
        /// </summary>
        /// <param name="device">The device</param>
        public void RemoveServicesForDevice(Device device)
        {
            if (device == null)
            {
                Logger.Info("RemoveServicesForDevice: device cannot be null", CAT);
                return;
            }
            this.devRepository.RemoveServicesForDevice(device);
        }

        /// <summary>
        /// Removes exclusion entries for device
        /// </summary>
        /// <param name="device">The device</param>
        public void RemoveExclusionEntriesForDevice(Device device)
        {
            if (device == null)
            {
                Logger.Info("RemoveExclusionEntriesForDevice: device cannot be null", CAT);
                return;
            }
            this.devRepository.RemoveExclusionEntriesForDevice(device);
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Dispose this object.
        /// </summary>
        public void Dispose()
        {
            // The null checks let Dispose run safely when a repository was never supplied, and
            // calling it twice passes Dispose to the repositories again.
            if (this.devRepository != null)
                this.devRepository.Dispose();
            if (this.grpRepository != null)
                this.grpRepository.Dispose();
        }
        #endregion
    }
}
