/*
 * Carries the text for the licensing settings page as string properties in three regions: account
 * information, license information and services. Nothing is computed here; each property is set
 * and read as a plain string.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Licensing.Page
{
    [ExcludeFromCodeCoverage]
    public class LicensingSettingsViewModel : LocalizableModel
    {
        public string SectionName { get; set; }

        #region Account Information
        /// <summary>
        /// Account region: header and description, show and hide credential captions, the accounts
        /// link text, and username and password labels with their empty-field messages.
        /// </summary>
        public string LANDETROAccount_Header { get; set; }
        public string LANDETROAccount_Description { get; set; }

        public string ShowCredentialsBtn { get; set; }
        public string HideCredentialsBtn { get; set; }

        public string LANDETROAccountsLink { get; set; }

        public string UsernameLbl { get; set; }
        public string UsernameEmptyMsg { get; set; }

        public string PasswordLbl { get; set; }
        public string PasswordEmptyMsg { get; set; }
        public string ShowPwdBtn { get; set; }
        public string SavePwdBtn { get; set; }

        #endregion

        #region License Information      
        /// <summary>
        /// License region: header, description, refresh caption, attribute labels, one label per
        /// service kind and the two purchase captions.
        /// </summary>
        public string License_Header { get; set; }
        public string License_Description { get; set; }
        public string RefreshBtn { get; set; }

        public string ExpiryDateAttr { get; set; }
        public string LicenseUserAttr { get; set; }
        public string ServicesAttr { get; set; }
        public string Antivirus { get; set; }
        public string PatchMgmt { get; set; }
        public string EndPointControl { get; set; }

        public string PurchaseBtn { get; set; }
        public string PurchaseSeatsBtn { get; set; }
        #endregion


        #region Services
        /// <summary>
        /// Services region: header, description, status and protecting labels, the OutOf and
        /// OutOfDevices texts, and the active-groups label with its add button.
        /// </summary>
        public string Services_Header { get; set; }
        public string Services_Description { get; set; }
        public string StatusAttr { get; set; }
        public string ProtectingAttr { get; set; }
        public string OutOf { get; set; }
        public string OutOfDevices { get; set; }
        
        public string ActiveGrpsAttr { get; set; }
        public string AddGrpBtn { get; set; }
        #endregion
    }
}
