/*
 * Holds the string properties for the HardwareTab of DeviceCardPageModel: section names, column
 * headings for the hardware sections, and general texts such as all, storage devices and two data
 * state messages. A single heading property can serve several sections, so those sections share
 * one value. Every property reads null until set, and the class adds no logic.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardHardwareTabViewModel : LocalizableModel
    {
        /// <summary>
        /// The section names are separate from the column headings below; for example, Memory here
        /// is distinct from MemoryTotal and MemoryFree.
        /// </summary>
        public string Other { get; set; }
        public string Usb { get; set; }
        public string Network { get; set; }
        public string Display { get; set; }
        public string Motherboards { get; set; }
        public string Processors { get; set; }
        public string Memory { get; set; }

        //Drives & Logical Drives
        public string Drives { get; set; }

        //Display, Processors, Network, USB & Other hardware
        public string Vendor { get; set; }
        public string Speed { get; set; }

        //for other installed hardware
        public string Class { get; set; }

        //Network 
        public string Gateway { get; set; }
        public string Status { get; set; }
        public string Hostname { get; set; }
        public string Dhcp { get; set; }
        public string DhcpServer { get; set; }
        public string Dns { get; set; }
        public string NetworkMask { get; set; }
        public string IpAddress { get; set; }
        public string MacAddress { get; set; }
        public string Hardware { get; set; }
        public string Version { get; set; }

        //BIOSes
        public string BiosName { get; set; }
        public string BiosVendor { get; set; }
        /// <summary>
        /// BiosReleaseDate here is a heading string and is unrelated to the DateTime property of
        /// the same name in the Device overview model.
        /// </summary>
        public string BiosReleaseDate { get; set; }
        public string BiosSerial { get; set; }

        //Storage Devices
        public string Interface { get; set; }
        public string Size { get; set; }
        public string SerialNumber { get; set; }

        //Memory
        public string MemoryTotal { get; set; }
        public string MemoryFree { get; set; }
        /// <summary>
        /// These are named VirtualMemoryTotal and VirtualMemoryFree, whereas DeviceCardMemoryModel
        /// uses VMemoryTotal and VMemoryFree, so matching them by name needs an explicit map.
        /// </summary>
        public string VirtualMemoryTotal { get; set; }
        public string VirtualMemoryFree { get; set; }

        //Logical Drives
        public string Partition { get; set; }
        public string SpaceFree { get; set; }
        public string SpaceTotal { get; set; }

        //Processors
        public string Name { get; set; }
        public string Type { get; set; }

        //Motherboards
        public string Manufacturer { get; set; }

        public string All { get; set; }
        public string StorageDevices { get; set; }
        public string HardwareInstalled { get; set; }
        /// <summary>
        /// InsufficientData and DataBeingGathered are two distinct state texts, and each is set on
        /// its own.
        /// </summary>
        public string InsufficientData { get; set; }
        public string DataBeingGathered { get; set; }
       


    }
}
