using LANDETRO.SEP.UI.Localization;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.AutoUpdate
{
    /// <summary>
    /// Model which represent Auto update views
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AutoUpdateModel : LocalizableModel
    {
        #region Localized Strings 

        /// <summary>
        /// String for Progress title
        /// </summary>
        public string ProgressTitle { get; set; }

        /// <summary>
        /// String for Progress detail
        /// </summary>
        public string ProgressDetail { get; set; }

        /// <summary>
        /// String for Footer Copyright
        /// </summary>
        public string FooterCopyright { get { return string.Format(GetString("AutoUpdateModel_FooterCopyright"), BaseReturnModel.CopyrightYear); } }

        #endregion
    }
}
