using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.PatchManagement;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    /// <summary>
    /// Facade patch management interface
    /// </summary>
    public interface IPatchManagementFacade : ISubagentFacade
    {
        /// <summary>
        /// Scans the specified components
        /// </summary>
        /// <param name="job"> The job describing what to scan </param>
        Task<List<Data>> ScanAsync(SEPJob job);

        /// <summary>
        /// Runs the policy of the specified job
        /// </summary>
        Task RunPolicyAsync(SEPJob job);

        /// <summary>
        /// Remediation, patch changes and uninstallation are each driven by the job passed in.
        /// </summary>
        Task RemediatePatchAsync(SEPJob job);

        Task ChangePatch(SEPJob job);

        Task UninstallPatchAsync(SEPJob job);

        /// <summary>
        /// Releases the unmanaged interfaces
        /// </summary>
        void Dispose();
    }
}
