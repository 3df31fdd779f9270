/*
 * Supplies the text and tenant names for the database upgrade pages, while UpgradeSetting pairs a
 * company name with an endpoint connection string. UpgradeModel's base constructor localizes every
 * settable string first, then its own constructor copies the given names into a private list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Upgrade
{
    [ExcludeFromCodeCoverage]
    public class UpgradeModel : LocalizableModel
    {
        /// <summary>
        /// companyNames must not be null, since the List constructor throws ArgumentNullException.
        /// Because the names are copied, later changes to the caller's sequence do not appear in
        /// TenantNames.
        /// </summary>
        public UpgradeModel(IEnumerable<string> companyNames)
        {
            tenantNames = new List<string>(companyNames);
        }

        #region Content Page
        public string HelpSupport { get; set; }
        public string FooterCopyright { get { return string.Format(this.GetString("UpgradeModel_FooterCopyright"), BaseReturnModel.CopyrightYear); } }
        public string Finish { get; set; }
        #endregion

        public string OK { get; set; }

        public string Cancel { get; set; }

        #region Run upgrade
        public string DatabaseUpgrade { get; set; }
        public string DatabaseUpgradeDescription { get; set; }
        #endregion

        #region advanced databases
        public string CompanyName { get; set; }
        public string EndPointControlConnectionStrings { get; set; }
        public string ConnectionString { get; set; }
        public string AdvancedDatabasesAdd { get; set; }
        private List<string> tenantNames;

        public List<string> TenantNames
        {
            get
            {
                return tenantNames;
            }
        }

        public string AdvancedDatabasesEndPointControlDb { get; set; }
        public string AdvancedDatabasesAddConnectionString { get; set; }
        public string AdvancedDatabasesEnterConnectionStringFor { get; set; }
        public string AdvancedDatabasesEnterValidConnection { get; set; }
        #endregion
    }

    public class UpgradeSetting
    {
        public string CompanyName { get; set; }
        public string EndPointConnectionString { get; set; }
    }
}
