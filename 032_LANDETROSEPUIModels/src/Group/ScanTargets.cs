/*
 * Scan targets; CommonThreatLoc is set to 0 and the rest follow by one, so None is 10.
 */
namespace LANDETRO.SEP.UI.Models.Group
{
    /// <summary>
    /// Scanning targets.
    /// </summary>
    public enum ScanTargets
    {
        CommonThreatLoc = 0,
        SystemDrives,
        InternalDrives,
        AllLocalDrives,
        CommonFileTypes,
        Cookies,
        Processes,
        RootKits,
        Registry,
        Archives,
        None
    }
}
