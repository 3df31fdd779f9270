namespace LANDETRO.SEP.Core.PEU.Base
{
    /// <summary>
    /// Priority the agent service gives its jobs; the service passes it as the job's retry limit.
    /// </summary>
    public enum SEPPEUPriority
    {
        Low,
        Medium,
        High
    }
}
