/*
 * Dashboard device categories, each set explicitly from FloppyDisk = 0 to Others = 9, so
 * reordering members does not change their values.
 */
namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    /// <summary>
    /// Dashboard widget categories.
    /// </summary>
    public enum DeviceCategoryEnumModel
    {
        FloppyDisk = 0,
        CDDVD = 1,
        StorageDevices = 2,
        Printers = 3,
        PDA = 4,
        NetworkAdapters = 5,
        Modems = 6,
        ImagingDevices = 7,
        HID = 8,
        Others = 9
    }
}
