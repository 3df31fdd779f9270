using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.PostInstall
{
    /// <summary>
    /// Texts of the first-time setup page; the string properties are filled by the base
    /// localization from the PostInstallModel_ keys.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PostInstallModel : LocalizableModel
    {
        public PostInstallModel()
        {
        }

        /// <summary>
        /// domainBiosName is the NetBIOS name of the domain the setup page offers; it has no
        /// setter, so the base localization does not touch it.
        /// </summary>
        public PostInstallModel(string domainBiosName)
        {
            this.domainBiosName = domainBiosName;
        }

        private string domainBiosName;

        public string DomainBiosName
        {
            get
            {
                return domainBiosName;
            }
        }

        #region advanced databases
        public string AdvancedDatabasesAlraDexDb { get; set; }
        public string AdvancedDatabasesAntivirusDb { get; set; }
        public string AdvancedDatabasesPatchManagmentDb { get; set; }
        public string AdvancedDatabasesAssetTrackingDb { get; set; }
        public string AdvancedDatabasesReportingDb { get; set; }
        public string AdvancedDatabasesNotificationsDb { get; set; }
        public string AdvancedDatabasesAgentSystemInfoDb { get; set; }
        public string AdvancedDatabasesEndpointControlDb { get; set; }
        #endregion
    }
}
