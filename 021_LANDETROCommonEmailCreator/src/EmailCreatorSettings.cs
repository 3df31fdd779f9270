/*
 * Process-wide settings for the email creator. A static constructor reads each setting once from
 * appSettings on first use and falls back to a default when the key is missing or empty. The
 * properties keep public setters, so code can override them afterwards.
 */
using System;
using System.Configuration;

namespace LANDETRO.Common.EmailCreator
{
    #region Init DS Section
    public static class EmailCreatorSettings
    {
        /// <summary>
        /// EmailMessage.GetFilePath starts a new pickup subfolder once a folder holds this many
        /// files.
        /// </summary>
        public static int MaxFileCount { get; set; }

        /// <summary>
        /// Folder where EmailMessage.CreateTempFile puts buffered message data.
        /// </summary>
        public static string TempFolderPath { get; set; }

        public static string ConfigDirectory { get; set; }

        public static string TemplateUrlPrefix { get; set; }

        //Directory Services Settings
        public static string DSTargetDirectory { get; set; }

        static EmailCreatorSettings()
        {
            // Defaults to 5. A non-numeric value makes Convert.ToInt32 throw, which surfaces as a
            // TypeInitializationException on first use of the class.
            MaxFileCount = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["MaxFileCount"]) ? Convert.ToInt32(ConfigurationManager.AppSettings["MaxFileCount"], System.Globalization.CultureInfo.InvariantCulture) : 5;
            TempFolderPath = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["TempFolderPath"]) ? ConfigurationManager.AppSettings["TempFolderPath"] : "Temporary";
            ConfigDirectory = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["ConfigDirectory"]) ? ConfigurationManager.AppSettings["ConfigDirectory"] : @"\Data";
            // Defaults to an empty string when the key is not set.
            DSTargetDirectory = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["DSTargetDirectory"]) ? ConfigurationManager.AppSettings["DSTargetDirectory"] : string.Empty;
            TemplateUrlPrefix = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["TemplateUrlPrefix"])
                ? ConfigurationManager.AppSettings["TemplateUrlPrefix"]
                : "http://templates.example/product/";
        }
    }
    #endregion Init DS Section
}
