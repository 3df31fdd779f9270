using System;
using System.IO;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Keeps the local agent installer in step with the update server, using a downloaded copy of
    /// the server's versions file to decide whether the installer must be fetched again.
    /// </summary>
    public class AgentsRepository
    {
        private IAgentsRepositorySettings settings;
        private IFileDownloader fileDownloader;
        private IAgentsVersions agentsVersions;
        private string applicationPath;

        public string AgentInstallerName { get { return "AlraDexAgent.msi"; } }

        public AgentsRepository(IAgentsRepositorySettings settings, IFileDownloader fileDownloader, IAgentsVersions agentsVersions, string applicationPath)
        {
            this.settings = settings;
            this.fileDownloader = fileDownloader;
            this.agentsVersions = agentsVersions;
            this.applicationPath = applicationPath;

            // Settings are read once here, so ServerAddress and LocalPath stay fixed for the life
            // of this instance; a missing or malformed settings file fails construction.
            this.settings.Load(Path.Combine(applicationPath, "Settings", "AgentsRepository.xml"), this.applicationPath);
        }

        /// <summary>
        /// Downloads the server's agents versions file and, if the server has a newer main agent or it is missing locally, the main agent installer
        /// </summary>
        /// <returns>The path of the local main agent file</returns>
        public string GetMainAgent()
        {
            string fileName = "agentsVersions.xml";
            string serverVersionsFileName = "server_agentsVersions.xml";

            // The server's versions file is saved under a different name so the local versions
            // file still holds the version of the installer already on disk.
            DownloadFile(fileName, serverVersionsFileName);

            string localVersionsFilePath = Path.Combine(settings.LocalPath, fileName);
            Version localVersion = agentsVersions.GetMainAgentVersion(localVersionsFilePath);

            string serverVersionsFilePath = Path.Combine(settings.LocalPath, serverVersionsFileName);
            Version serverVersion = agentsVersions.GetMainAgentVersion(serverVersionsFilePath);

            string localMainAgentPath = Path.Combine(settings.LocalPath, AgentInstallerName);
            // An unreadable or missing versions file yields version 0.0, so a fresh install or a
            // corrupt local file always triggers a download, while a corrupt server file never
            // does unless the installer is missing.
            if (localVersion < serverVersion || !agentsVersions.FileExists(localMainAgentPath))
            {
                //Download the new AlraDexAgent.msi file
                DownloadFile(AgentInstallerName);
                //Update local agentsVersions.xml
                agentsVersions.CopyFile(serverVersionsFilePath, localVersionsFilePath);
            }

            // If no download was needed, this path is returned without checking the installer
            // again.
            return localMainAgentPath;
        }

        /// <summary>
        /// Downloads the resource form the server and saves it with the same name as the resource to the local path 
        /// </summary>
        /// <param name="serverResourceName"></param>
        private void DownloadFile(string serverResourceName)
        {
            DownloadFile(serverResourceName, serverResourceName);
        }

        /// <summary>
        /// Downloads the resource form the server and saves it with to the local path with the given local file name
        /// </summary>
        /// <param name="serverResourceName"></param>
        private void DownloadFile(string serverResourceName, string localFileName)
        {
            // The resource name is resolved against the server address, which must end in "/" for
            // the name to be appended rather than replace the last path segment; the settings
            // loader guarantees that.
            string serverResourceAddress = new Uri(new Uri(settings.ServerAddress), serverResourceName).ToString();
            string filePath = Path.Combine(settings.LocalPath, localFileName);

            fileDownloader.DownloadFile(serverResourceAddress, filePath);
        }
    }
}
