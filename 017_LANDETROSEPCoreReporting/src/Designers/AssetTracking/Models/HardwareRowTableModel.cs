using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains (nested) data required to generate the hardware summary report
    /// </summary>
    public class HardwareRowTableModel
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        public HardwareRowTableModel()
        {
            // Every nested list starts empty so the report table can bind to and add items to each
            // category without a null check. A row with no devices of one kind keeps that list
            // empty rather than null. These lists have public setters, so a caller can still
            // replace one with null, and code that reads them depends on callers not doing so.
            NetworkDevices = new List<NetworkDevicesModel>();
            USBDevices = new List<USBDevicesModel>();
            Processors = new List<ProcessorsModel>();
            StorageDevices = new List<StorageDevicesModel>();
            Motherboards = new List<MotherboardsModel>();
            DisplayAdapters = new List<DisplayAdaptersModel>();
            OtherDevices = new List<OtherDevicesModel>();
            LocalDrives = new List<LocalDrivesModel>();
            Memory = new List<MemoryModel>();
        }
        /// <summary>
        /// Group the device belongs to
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Name of the device
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Contains all the network devices for the current hardware
        /// </summary>
        public List<NetworkDevicesModel> NetworkDevices { get; set; }

        /// <summary>
        /// Contains all the USB devices for the current hardware
        /// </summary>
        public List<USBDevicesModel> USBDevices { get; set; }

        /// <summary>
        /// Contains all the Processors for the current hardware
        /// </summary>
        public List<ProcessorsModel> Processors { get; set; }

        /// <summary>
        /// Contains all the Storage devices for the current hardware
        /// </summary>
        public List<StorageDevicesModel> StorageDevices { get; set; }

        /// <summary>
        /// Contains all the Motherboards for the current hardware
        /// </summary>
        public List<MotherboardsModel> Motherboards { get; set; }

        /// <summary>
        /// Contains all the Display Adapters for the current hardware
        /// </summary>
        public List<DisplayAdaptersModel> DisplayAdapters { get; set; }

        /// <summary>
        /// Contains all the other devices for the current hardware
        /// </summary>
        public List<OtherDevicesModel> OtherDevices { get; set; }

        /// <summary>
        /// Contains all the local drive partitions for the current hardware
        /// </summary>
        public List<LocalDrivesModel> LocalDrives { get; set; }

        /// <summary>
        /// Contains the memory details for the current hardware
        /// </summary>
        public List<MemoryModel> Memory { get; set; }
    }
}
