/*
 * Counts devices per hardware category for the device usage donut, from floppy disks through to
 * OthersCount; every count starts at zero.
 */
namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    public class EndpointControlDeviceUsageDonutModel
    {
        public int FloppyDiskCount { get; set; }

        public int CDDVDCount { get; set; }

        public int StorageDevicesCount { get; set; }

        public int PrintersCount { get; set; }

        public int PDACount { get; set; }

        public int NetworkAdaptersCount { get; set; }

        public int ModemsCount { get; set; }

        public int ImagingDevicesCount { get; set; }

        public int HIDCount { get; set; }

        public int OthersCount { get; set; }
    }
}
