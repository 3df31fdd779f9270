using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Lists the hardware categories used in device hardware reporting.
    /// </summary>
    public enum HardwareCategories
    {
        /// <summary>
        /// All Hardware Devices, Only use in report configuration!! (not in PC data).
        /// </summary>
        [EnumMember]
        AllHardware, 

        /// <summary>
        /// Display Adapters.
        /// </summary>
        [EnumMember]
        DisplayAdapters, 

        /// <summary>
        /// Local Drives.
        /// </summary>
        [EnumMember]
        LocalDrives,

        /// <summary>
        /// Memory.
        /// </summary>
        [EnumMember]
        Memory,

        /// <summary>
        /// Motherboards.
        /// </summary>
        [EnumMember]
        Motherboards,

        /// <summary>
        /// Network Devices.
        /// </summary>
        [EnumMember]
        NetworkDevices,

        /// <summary>
        /// Other Devices.
        /// </summary>
        [EnumMember]
        OtherDevices,

        /// <summary>
        /// Processors.
        /// </summary>
        [EnumMember]
        Processors,

        /// <summary>
        /// Storage Devices.
        /// </summary>
        [EnumMember]
        StorageDevices,

        /// <summary>
        /// USB Devices.
        /// </summary>
        [EnumMember]
        USBDevices,

        /// <summary>
        /// Hardware categories of the console's report options
        /// </summary>
        [EnumMember]
        ComputerSystem,
        [EnumMember]
        DiskDrives,
        [EnumMember]
        Monitors,
        [EnumMember]
        SoundCard,
        [EnumMember]
        OperatingSystem
    }
}
