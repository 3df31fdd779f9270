namespace TroubleShooter.Core
{
    /// <summary>
    /// Stage of the whole collection, shared by the engine and the wizard in Statics.GLOBAL_STATUS.
    /// Cancelled is the request (set by whoever cancels), CANCEL_FINISH the end of a cancelled run.
    /// </summary>
    public enum STATUS
    {
        INITIALISING,
        PROGRESS,
        ACTIONS,
        COMPRESS,
        SUCCESS,
        FAIL,
        Cancelled,
        CANCEL_FINISH
    }
}
