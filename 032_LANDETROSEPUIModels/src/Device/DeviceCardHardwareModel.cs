/*
 * Seven data classes derive from DeviceCardHardwareModel, one each for display, network, USB,
 * other, drive, memory and storage device entries. They hold only auto-properties and add no
 * logic. Every text value starts null and every size or memory count starts at zero until it is
 * assigned. Nothing here converts, formats or checks the numbers.
 */
namespace LANDETRO.SEP.UI.Models.Device
{
    public class DeviceCardDisplayModel : DeviceCardHardwareModel
    {
        public string Type { get; set; }
        public string Vendor { get; set; }
    }

    public class DeviceCardNetworkModel : DeviceCardHardwareModel
    {
        public string Hardware { get; set; }
        public string Type { get; set; }
        public string MacAddress { get; set; }
        public string IpAddress { get; set; }
        public string NetworkMask { get; set; }
        public string Hostname { get; set; }
        /// <summary>
        /// Dhcp and Status are plain text rather than bool or enum, so any value is stored exactly
        /// as given.
        /// </summary>
        public string Dhcp { get; set; }
        public string DhcpServer { get; set; }
        public string Dns { get; set; }
        public string Gateway { get; set; }
        public string Status { get; set; }
    }

    public class DeviceCardUsbModel : DeviceCardHardwareModel
    {
        public string Type { get; set; }
        public string Vendor { get; set; }
    }

    public class DeviceCardOtherModel : DeviceCardHardwareModel
    {
        public string HardwareClass { get; set; }
        public string Vendor { get; set; }
    }

    public class DeviceCardDriveModel : DeviceCardHardwareModel
    {
        public string Partition { get; set; }
        /// <summary>
        /// No rule ties SpaceFree to SpaceTotal; a free value above the total is stored unchanged.
        /// </summary>
        public long SpaceTotal { get; set; }
        public long SpaceFree { get; set; }
    }

    public class DeviceCardMemoryModel : DeviceCardHardwareModel
    {
        public long MemoryTotal { get; set; }
        public long MemoryFree { get; set; }
        public long VMemoryTotal { get; set; }
        public long VMemoryFree { get; set; }
    }

    public class DeviceCardStorageDevicesModel : DeviceCardHardwareModel
    {
        public string Type { get; set; }
        public string Interface { get; set; }
        public string Partition { get; set; }
        public long Size { get; set; }
        public string SerialNumber { get; set; }
    }
}
