namespace LANDETRO.Common.AutoUpdate.Base
{
    /// <summary>
    /// What the auto-update engine offers its plug-ins while they work: recording the state of an
    /// engine run.
    /// </summary>
    public interface IAUCoreContext
    {
        void UpdateState(string engineId, UPDATESTATE state, object data);
    }
}
