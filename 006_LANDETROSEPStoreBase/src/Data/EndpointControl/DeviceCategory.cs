using System.Runtime.Serialization;
namespace LANDETRO.SEP.Store.Base.Data.EndpointControl
{
    /// <summary>
    /// High Level Device Classification
    /// </summary>
    public enum DeviceCategory
    {
        /// <summary>
        /// Floppy Disk
        /// </summary>
        [EnumMember]
        FloppyDisk = 0,
        /// <summary>
        /// CD/DVD
        /// </summary>
        [EnumMember]
        CDDVD,
        /// <summary>
        /// Storage Devices
        /// </summary>
        [EnumMember]
        StorageDevices,
        /// <summary>
        /// Printer
        /// </summary>
        [EnumMember]
        Printers,
        /// <summary>
        /// Portable & Mobile Devices
        /// </summary>
        [EnumMember]
        PDA,
        /// <summary>
        /// Network Adapters
        /// </summary>
        [EnumMember]
        NetworkAdapters,
        /// <summary>
        /// Modems
        /// </summary>
        [EnumMember]
        Modems,
        /// <summary>
        /// Imaging Devices
        /// </summary>
        [EnumMember]
        ImagingDevices,
        /// <summary>
        /// Human Interface Devices
        /// </summary>
        [EnumMember]
        HID,
        /// <summary>
        /// Others
        /// </summary>
        [EnumMember]
        Others,
        [EnumMember]
        Card,
        [EnumMember]
        Fixed,
        [EnumMember]
        Tape,
        [EnumMember]
        Serial,
        [EnumMember]
        Bluetooth,
        [EnumMember]
        All
    }
}
