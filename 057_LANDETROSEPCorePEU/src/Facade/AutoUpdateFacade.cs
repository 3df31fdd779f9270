/*
 * Thin pass-through to AutoUpdateHelper. The two list queries block on the helper's tasks with
 * .Result, so callers wait on the calling thread. Install, the finished check and the manual major
 * upgrade lookup are forwarded unchanged.
 */
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Interfaces;

namespace LANDETRO.SEP.Core.PEU.Facade
{
    public class AutoUpdateFacade : IAutoUpdateFacade
    {
        public UpdatesListMessage GetAvailableUpdates()
        {
            return AutoUpdateHelper.GetAvailableUpdates().Result;
        }

        public UpdatesListMessage GetInstalledUpdates()
        {
            return AutoUpdateHelper.GetInstalledUpdates().Result;
        }

        public void InstallAvailableUpdates()
        {
            AutoUpdateHelper.InstallAvailableUpdates();
        }

        public bool InstallationFinished()
        {
            return AutoUpdateHelper.InstallationFinished();
        }

        public ManualMajorUpgrade GetManualMajorUpgrade()
        {
            return AutoUpdateHelper.GetManualMajorUpgrade();
        }

    }
}
