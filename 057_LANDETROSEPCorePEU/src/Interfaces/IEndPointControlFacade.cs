namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    /// <summary>
    /// Facade for the endpoint-control subagent; its install, uninstall and service-removal
    /// handling are those of ISubagentFacade.
    /// </summary>
    public interface IEndPointControlFacade : ISubagentFacade
    {
    }
}
