using LANDETRO.SEP.UI.Localization;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Account
{
    /// <summary>
    /// Model which represent provision page.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ProvisionModel : LocalizableModel
    {
        #region Localized Strings

        /// <summary>
        /// String to show on Log title 
        /// </summary>
        public string H_Title { get; set; }

        /// <summary>
        /// String to show on field required label
        /// </summary>
        public string FieldRequired { get; set; }

        /// <summary>
        /// Displat text when Tenant Add is Progress
        /// </summary>
        public string AddingInProgress { get; set; }

        /// <summary>
        /// Display text for Add tenant button
        /// </summary>
        public string AddTenantButton { get; set; }

        /// <summary>
        /// Display text for Organization name
        /// </summary>
        public string TenantDisplayName { get; set; }

        /// <summary>
        /// Display text for User name
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Display text for Password
        /// </summary>
        public string Password { get; set; }
        #endregion
    }
}
