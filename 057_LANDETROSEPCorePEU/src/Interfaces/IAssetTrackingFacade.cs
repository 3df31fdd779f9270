/*
 * Declares asset tracking operations: auditing a job into data records, and reading per-tenant
 * device info, RAM details and software averages.
 */
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Base.PatchManagement;
using LANDETRO.SEP.Store.Base.Data;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    /// <summary>
    /// Implementers must also supply the install and uninstall members inherited from
    /// ISubagentFacade.
    /// </summary>
    public interface IAssetTrackingFacade : ISubagentFacade
    {
        Task<List<Data>> AuditAsync(SEPJob job);

        AssetTrackingInfo GetAssetTrackingInfo(string device, string tenantName);

        DeviceMemory GetRamInfo();

        SoftwareAverageInfo GetSoftwareAverageInfo();
    }
}
