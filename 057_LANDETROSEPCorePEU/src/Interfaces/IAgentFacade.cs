/*
 * Contract for agent operations driven by SEPJob objects: shutdown, reboot, messaging, installing
 * and uninstalling agents and services, and changing and checking agents, each returned as a Task.
 * Two synchronous lookups fetch communication settings and an installer by controller id. Dispose
 * is declared on the interface itself rather than through IDisposable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    public interface IAgentFacade
    {
        Task Shutdown(SEPJob job);
        Task RebootDevice(SEPJob job);
        Task SendMessage(SEPJob job);

        Task InstallAgentAsync(SEPJob job);
        Task UninstallAgentAsync(SEPJob job);

        Task InstallServiceAsync(SEPJob job);

        Task InstallAgentAndServicesAsync(SEPJob job, List<SEPPEUServiceType> service);
        Task InstallAgentAndServicesAsync(SEPJob job);

        Task UninstallServiceAsync(SEPJob job);

        Task ChangeAgent(SEPJob job);

        Task ChangeSubAgent(SEPJob job);
        Task CheckAgent(SEPJob job);

        AgentCommunicationSettings GetAgentCommunicationSettings(string controllerId);

        AgentInstallerResponse GetAgentInstaller(string controllerId);

        void Dispose();
    }
}
