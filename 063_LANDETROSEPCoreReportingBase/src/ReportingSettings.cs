using System.Configuration;
namespace LANDETRO.SEP.Core.Reporting.Base
{
    public static class ReportingSettings
    {
        /// <summary>
        /// Gets or sets the Base address of the reports. if the value  is not defined the path will be the current folder [CURRENT_PATH]/Reports
        /// </summary>
        public static string ReportBaseRepositoryUri
        {
            get;
            set;
        }

        /// <summary>
        /// The xml file is located inside the service folder
        /// </summary>
        public static string ReportExtensionFileName
        {
            get
            {
                // A relative path, so it resolves against the process working directory.
                return System.IO.Path.Combine("Data","Reporting.xml");
            }
        }

        /// <summary>
        /// Gets the value of the configuration
        /// </summary>
        static ReportingSettings()
        {
            // A missing or empty app setting falls back to the relative path "Reports"; runs once,
            // before first use of the class.
            ReportBaseRepositoryUri = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["ReportBaseRepositoryUri"]) ? ConfigurationManager.AppSettings["ReportBaseRepositoryUri"] : "Reports";
        }
    }
}
