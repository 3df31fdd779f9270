using LANDETRO.SEP.UI.Localization;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Account
{
    /// <summary>
    /// Model which display user settings
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UserSettingsModel : LocalizableModel
    {
        #region Localized Strings

        /// <summary>
        /// String to show on Log title 
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// String on signout
        /// </summary>
        public string SignOut { get; set; }

        /// <summary>
        /// String when settings saved or modified
        /// </summary>
        public string SettingsModified { get; set; }

        /// <summary>
        /// String for save button
        /// </summary>
        public string Save { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_Attr { get; set; }

        /// <summary>
        /// String for login section desc
        /// </summary>
        public string LoginSection_Desc { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_Email { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_Email_Ph { get; set; }

        /// <summary>
        /// String for login section desc
        /// </summary>
        public string LoginSection_Pwd { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_Pwd_Ph { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_New { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_New_Ph { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_Confirm { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_Confirm_Ph { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_ChangePwd_Btn { get; set; }

        /// <summary>
        /// String for login section
        /// </summary>
        public string LoginSection_Save_Btn { get; set; }

        /// <summary>
        /// String for user section
        /// </summary>
        public string UserPref_Attr { get; set; }

        /// <summary>
        /// String for user section desc
        /// </summary>
        public string UserPref_Desc { get; set; }

        /// <summary>
        /// String for user section for chose language
        /// </summary>
        public string UserPref_ChoosePrefLang { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Lang_EN { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Lang_ES { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Lang_DE { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Lang_IT { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Lang_FR { get; set; }

        /// <summary>
        /// String for user section for chose theme
        /// </summary>
        public string UserPref_ChoosePrefTheme { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Theme_SilverSand { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Theme_Mirage { get; set; }

        /// <summary>
        /// String for user section 
        /// </summary>
        public string UserPref_Theme_PaleSky { get; set; }

        /// <summary>
        /// String for user section for chose font size
        /// </summary>
        public string UserPref_ChoosePrefFontSize { get; set; }

        /// <summary>
        /// String for user section for chose contrast
        /// </summary>
        public string UserPref_ChoosePrefFontContrast { get; set; }

        #endregion
    }
}
