namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Event ids of SEPPEUExceptions that are no job failure; NoPendingJobs is raised when the
    /// queue has nothing to hand out.
    /// </summary>
    public enum PEUError
    {
        NoPendingJobs = 1026
    }
}
