/*
 * Declares job-driven async subagent install and uninstall, plus a per-device, per-tenant hook for
 * service uninstallation.
 */
using LANDETRO.SEP.Core.PEU.Base;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    public interface ISubagentFacade
    {
        Task InstallSubAgentAsync(SEPJob job);

        Task UnInstallSubAgentAsync(SEPJob job);

        void OnServiceUninstalled(string deviceName, string tenantName);
    }
}
