using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.Interfaces
{
    /// <summary>
    /// Contract for product self-updates, covering both listing and installing updates.
    /// </summary>
    public interface IAutoUpdateFacade
    {
        /// <summary>
        /// Lists the updates that are offered but not yet installed.
        /// </summary>
        UpdatesListMessage GetAvailableUpdates();

        UpdatesListMessage GetInstalledUpdates();

        /// <summary>
        /// Installs every available update; poll InstallationFinished to learn the outcome.
        /// </summary>
        void InstallAvailableUpdates();

        /// <summary>
        /// Checks if any member of the update driver is currently installing any update and it's not stuck (older than 30 minutes).
        /// </summary>
        /// <returns>True if the installation has finished successfully, false if an installation is currently running or encountered an error.</returns>
        bool InstallationFinished();

        /// <summary>
        /// Gets the Committed configuration of manual major product upgrades.
        ///
        /// This method gets major upgrade if action command is either
        ///     <see cref="LANDETRO.SEP.Core.PEU.Base.PEU_API.ManualMajorUpgradesActionCommandEnum.CoreManualUpdateDownloaded"/> or
        ///     <see cref="LANDETRO.SEP.Core.PEU.Base.PEU_API.ManualMajorUpgradesActionCommandEnum.CoreManualUpdateDownloadStarted"/>
        /// </summary>
        /// <returns>
        /// A <see cref="ManualMajorUpgrade"/> if there is a major upgrade in the Upgrade.xml file.
        /// Null if the file does not exist or no major upgrade could be obtained by Autoupdate.
        /// </returns>
        ManualMajorUpgrade GetManualMajorUpgrade();
    }
}
