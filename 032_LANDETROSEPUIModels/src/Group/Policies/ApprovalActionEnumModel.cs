/*
 * Patch approval actions with explicit values 0 to 4, Approve first and NotificationOnly last.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Patch approval action.
    /// </summary>
    public enum ApprovalActionEnumModel
    {
        Approve = 0,
        ManualInstall = 1,
        Ignore = 2,
        ApproveAndTest = 3,
        NotificationOnly = 4
    }
}
