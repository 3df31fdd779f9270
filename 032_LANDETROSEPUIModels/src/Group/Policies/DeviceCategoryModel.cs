/*
 * Policy device categories set explicitly from FloppyDisks = 0 to Other = 9, matching
 * DeviceCategoryEnumModel value for value by position.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Device catgories.
    /// </summary>
    public enum DeviceCategoryModel
    {
        FloppyDisks = 0,
        CDDVD = 1,
        Storage = 2,
        Printers = 3,
        PDADevices = 4,
        NetworkAdapters = 5,
        Modems = 6,
        ImagingDevices = 7,
        HumanInterfaceDevices = 8,
        Other = 9
    }
}
