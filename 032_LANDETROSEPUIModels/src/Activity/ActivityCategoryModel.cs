/*
 * Activity categories numbered implicitly from All = 0, so PendingDelayed is 8.
 */
namespace LANDETRO.SEP.UI.Models.Activity
{
    /// <summary>
    /// Activity categories.
    /// </summary>
    public enum ActivityCategoryModel
    {
        All = 0,
        Complete,
        InProgress,
        Pending,
        Dequeued,
        Failed,
        Added,
        Older,
        PendingDelayed
    }
}
