/*
 * Hardware kinds, numbered implicitly from Drives = 0 to Other = 8.
 */
namespace LANDETRO.SEP.UI.Models.Device
{
    public enum HardwareType
    {
        Drives,
        StorageDevices,
        Memory,
        Processors,
        Motherboards,
        Display,
        Network,
        USB,
        Other
    }
}
