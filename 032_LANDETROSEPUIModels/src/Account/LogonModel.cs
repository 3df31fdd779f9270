using LANDETRO.SEP.UI.Localization;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Account
{
    /// <summary>
    /// Model which represent logon page.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class LogonModel : LocalizableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LogonModel()
        {
            // Bools default to false anyway; these lines make the normal logon case explicit.
            this.FromPostInstall = false;
            this.FromUpgrade = false;
        }

        #region Localized Strings
        /// <summary>
        /// String for header title 
        /// </summary>
        public string Head_Title { get; set; }

        /// <summary>
        /// String to show on Log title 
        /// </summary>
        public string H_Title { get; set; }

        /// <summary>
        /// String to show on Log title When user successfully completed setup process
        /// </summary>
        public string H_PostInstall_Title { get; set; }

        /// <summary>
        /// String when ready to update the server
        /// </summary>
        public string H_Upgrade_Title { get; set; }

        /// <summary>
        /// Description after post install completion
        /// </summary>
        public string H_PostInstall_Description { get; set; }

        /// <summary>
        /// Display text for Username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Display text for Password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Display text for KeepMeLogged button
        /// </summary>
        public string KeepMeLoggedIn { get; set; }

        /// <summary>
        /// Display text when validating username password.
        /// </summary>
        public string Validating { get; set; }

        /// <summary>
        /// Display text for login button
        /// </summary>
        public string LoginButton { get; set; }

        /// <summary>
        /// Represnt title for change pass word
        /// </summary>
        public string ChangePwd_Title { get; set; }

        /// <summary>
        /// Represent Old pass lable
        /// </summary>
        public string ChangePwd_OldPwd { get; set; }

        /// <summary>
        /// Display text for New password
        /// </summary>
        public string ChangePwd_NewPwd { get; set; }

        /// <summary>
        /// Display text for Verify password
        /// </summary>
        public string ChangePwd_VerifyNewPwd { get; set; }

        /// <summary>
        /// String when change password is in progress.
        /// </summary>
        public string ChangingPwd { get; set; }

        /// <summary>
        /// Display text for change password button.
        /// </summary>
        public string ChangePwd_ChangeButton { get; set; }

        /// <summary>
        /// Display text for field required
        /// </summary>
        public string FieldRequired { get; set; }

        /// <summary>
        /// Display text for Copyright
        /// </summary>
        public string Copyright { get { return string.Format(GetString("LogonModel_Copyright"), BaseReturnModel.CopyrightYear); } }


        #endregion

        /// <summary>
        /// Is logged-in from post install
        /// </summary>
        public bool FromPostInstall { get; set; }

        /// <summary>
        /// Is logged-in from version upgrade
        /// </summary>
        public bool FromUpgrade { get; set; }
    }
}
