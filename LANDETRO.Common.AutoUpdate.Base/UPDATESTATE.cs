namespace LANDETRO.Common.AutoUpdate.Base
{
    /// <summary>
    /// Points of an engine run that a plug-in reports through IAUCoreContext.UpdateState.
    /// </summary>
    public enum UPDATESTATE
    {
        UPDATE_STARTED,
        UPDATE_ENDED
    }
}
