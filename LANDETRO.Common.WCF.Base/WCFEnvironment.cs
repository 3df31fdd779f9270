namespace LANDETRO.Common.WCF.Base
{
    using System;
    using System.IO;

    /// <summary>
    /// Process-wide settings of the WCF clients.
    /// </summary>
    public static class WCFEnvironment
    {
        /// <summary>
        /// Name of the file, in ClientSettingsPath, that gives the endpoint of each service contract.
        /// </summary>
        public const string ClientSettingsFileName = "WCFClientSettings.xml";

        private static string clientSettingsPath;

        /// <summary>
        /// Folder holding the client settings file. Until a program sets it, the Settings folder
        /// beside the program.
        /// </summary>
        public static string ClientSettingsPath
        {
            get { return clientSettingsPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings"); }
            set { clientSettingsPath = value; }
        }
    }
}
