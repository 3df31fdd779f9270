namespace TroubleShooter.Core
{
    /// <summary>
    /// Outcome of one collection task.
    /// </summary>
    public enum TASK_STATUS
    {
        PENDING,
        RUNNING,
        COMPLETED,
        FAILED,
        CANCELED
    }
}
