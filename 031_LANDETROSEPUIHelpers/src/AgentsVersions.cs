using LANDETRO.SEP.UI.Helpers;
using System;
using System.IO;
using System.Xml;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Reads agent versions from the versions XML and wraps the file operations so the repository
    /// can be tested without the disk.
    /// </summary>
    public class AgentsVersions : IAgentsVersions
    {
        /// <summary>
        /// Get the version of the main agent from the xml
        /// </summary>
        /// <param name="filePath">Path to the xml file</param>
        public Version GetMainAgentVersion(string filePath)
        {
            // Any failure, including a missing file, a missing node or an unparsable version, is
            // treated as version 0.0 rather than thrown, which makes the caller treat the local
            // copy as outdated.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);

                // The main agent is the Agent element whose Type attribute is "-1"; only the first
                // match is used.
                return Version.Parse(xmlDoc
                    .SelectSingleNode("/Configuration/Agent[@Type='-1']")
                    .SelectSingleNode("Version").InnerText);
            }
            catch (Exception)
            {
                return new Version();
            }
        }

        /// <summary>
        /// Checks if a given file exists
        /// </summary>
        /// <param name="filePath">Path of the file</param>
        /// <returns>true if the file exists and false if it does not exist</returns>
        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// Copies a file from source to destination and overwrite if it already exists
        /// </summary>
        /// <param name="source">path of the source for the copy</param>
        /// <param name="destination">path of the destination for the copy</param>
        public void CopyFile(string source, string destination)
        {
            // Overwrite is required because the local versions file normally already exists after
            // the first update.
            File.Copy(source, destination, true);
        }
    }
}
