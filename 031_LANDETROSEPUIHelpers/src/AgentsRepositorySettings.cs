/*
 * Reads the agent download server address and local folder from an XML settings file, and replaces
 * the %HOME_FOLDER% placeholder in the folder with the application path.
 */
using System.Xml;

namespace LANDETRO.SEP.UI.Helpers
{
    public class AgentsRepositorySettings : IAgentsRepositorySettings
    {
        public string ServerAddress { get; private set; }
        public string LocalPath { get; private set; }

        public void Load(string filePath, string applicationPath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            XmlNode serverNode = xmlDoc.SelectSingleNode("/Configuration/Server");
            this.ServerAddress = serverNode.Attributes["address"].Value;
            // Without a trailing slash, a relative resource name resolved against this base URI
            // would replace its last path segment.
            if (!this.ServerAddress.EndsWith("/"))
            {
                this.ServerAddress += "/";
            }

            string localPath = xmlDoc.SelectSingleNode("/Configuration/LocalPath").InnerText;
            this.LocalPath = localPath.Replace("%HOME_FOLDER%", applicationPath);
        }
    }
}
