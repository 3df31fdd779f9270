using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Lists the device categories
    /// </summary>
    [DataContract]
    public enum DeviceCategory
    {
        /// <summary>
        /// Others cover all devices that are not classified into any of the mandatories or built-in categories
        /// </summary>
        [EnumMember]
        Others,

        /// <summary>
        /// Floppy disk devices
        /// </summary>
        [EnumMember]
        FloppyDisk,

        /// <summary>
        /// CD-ROM,CD-R/RW,DVD-ROM,DVD-R/RW
        /// </summary>
        [EnumMember]
        CDDVD,

        /// <summary>
        /// External storage devices, pen drives, USB keys, USB sticks, removable storages, Memory sticks and all external drives that contains a file system 
        /// falls into this primary category.
        /// </summary>
        [EnumMember]
        StorageDevices,

        /// <summary>
        /// Printer devices
        /// </summary>
        [EnumMember]
        Printers,

        /// <summary>
        /// PDA, Mobile devices, Smart phones and other handheld devices
        /// </summary>
        [EnumMember]
        PDA,

        /// <summary>
        /// This device category covers Wireless card adapters, cellular evolution data-only (1xEV-DO) cards, 
        /// mobile broadband (MBB) cards, Bluetooth Connections, Ethernet based connections
        /// </summary>
        [EnumMember]
        NetworkAdapters,

        /// <summary>
        /// This category includes all sort of Modems, External and internal MODEMS, flash and data burst and fax in a modem described as such.
        /// </summary>
        [EnumMember]
        Modems,

        /// <summary>
        /// Imaging devices such as webcams, cameras and scanners
        /// </summary>
        [EnumMember]
        ImagingDevices,

        /// <summary>
        /// Human interface devices such as mice, keyboards etc..
        /// </summary>
        [EnumMember]
        HID,

        /// <summary>
        /// Device classes reported by the endpoint control alerts
        /// </summary>
        [EnumMember]
        All,
        [EnumMember]
        Bluetooth,
        [EnumMember]
        Card,
        [EnumMember]
        Cdrom,
        [EnumMember]
        Fixed,
        [EnumMember]
        FloppyDisks,
        [EnumMember]
        Serial,
        [EnumMember]
        Smartphone,
        [EnumMember]
        Tape,
        [EnumMember]
        Unknown,
        [EnumMember]
        Usb,

        /// <summary>
        /// Device categories of the console's report options
        /// </summary>
        [EnumMember]
        ESataController,
        [EnumMember]
        InfraredDevice,
        [EnumMember]
        Keyboard,
        [EnumMember]
        AudioVideo,
        [EnumMember]
        COMAndLPTPorts,
        [EnumMember]
        FirewireController,
        [EnumMember]
        ModemUndefined
    }
}
