/*
 * Endpoint control device categories numbered implicitly; unlike DeviceCategoryEnumModel, Others
 * comes first at 0, so FloppyDisk is 1 and ModemUndefined is 17.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    /// <summary>
    /// Endpoint control device type.
    /// </summary>
    public enum DeviceCategory
    {
        Others,
        FloppyDisk,
        CDDVD,
        StorageDevices,
        Printers,
        PDA,
        NetworkAdapters,
        Modems,
        ImagingDevices,
        HID,
        ESataController,
        Bluetooth,
        InfraredDevice,
        Keyboard,
        AudioVideo,
        COMAndLPTPorts,
        FirewireController,
        ModemUndefined
    }
}
