/*
 * Agent statuses for a device, with no explicit values, numbered from None = 0 to UnManaged = 10.
 */
namespace LANDETRO.SEP.UI.Models.Device
{
    /// <summary>
    /// Device visual agent status.
    /// </summary>
    public enum VisualAgentStatusModel
    {
        None,
        Installing,
        Failed,
        LoginFailed,
        Installed,
        Healthy,
        Offline,
        MissingServices,
        Unreachable,
        Unknown,
        UnManaged
    }
}
