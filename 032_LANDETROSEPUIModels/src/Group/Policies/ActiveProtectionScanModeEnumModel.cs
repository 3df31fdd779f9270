/*
 * Active scan modes numbered implicitly from SmartMode = 0; None is 6 and AskUser is 7.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Active scan operation type.
    /// </summary>
    public enum ActiveProtectionScanModeEnumModel
    {
        SmartMode,
        AccessAndModification,
        AccessOnly,
        Execution,
        Disinfect,
        Quarantine,
        None,
        AskUser
    }
}
