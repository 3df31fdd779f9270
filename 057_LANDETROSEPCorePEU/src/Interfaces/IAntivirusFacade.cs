/*
 * Extends the subagent contract with antivirus jobs: quick and full scans in RunPolicy and plain
 * variants returning byte arrays, definition updates returning strings, and rescan, restore and
 * delete returning antivirus events.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    public interface IAntivirusFacade : ISubagentFacade
    {
        Task<List<byte[]>> RunPolicyQuickScan(SEPJob job);
        Task<List<byte[]>> QuickScan(SEPJob job);
        Task<List<byte[]>> RunPolicyFullScan(SEPJob job);
        Task<List<byte[]>> FullScan(SEPJob job);

        Task<List<string>> UpdateDefinitions(SEPJob job);

        Task<List<AntivirusEvent>> Rescan(SEPJob job);

        Task<List<AntivirusEvent>> Restore(SEPJob job);

        Task<List<AntivirusEvent>> Delete(SEPJob job);
    }
}
