/*
 * Carries the text for the SMTP email settings page as plain string properties: the section name
 * and description, the test button caption, and for each input a header with a matching
 * empty-field message.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Email.Page
{
    [ExcludeFromCodeCoverage]    
    public class EmailSettingsViewModel : LocalizableModel
    {
        public string SectionName { get; set; }

        public string SectionDescription { get; set; }

        public string TestEmailBtn { get; set; }

        public string OutgoingSmtpHeader { get; set; }
        public string OutgoingSmtpHeaderEmptyMsg { get; set; }

        public string SMTPPortHeader { get; set; }
        public string SMTPPortHeaderEmptyMsg { get; set; }

        public string SecurityHeader { get; set; }
        /// <summary>
        /// SSLDD, TLSDD and NoneDD are the three entries listed under SecurityHeader.
        /// </summary>
        public string SSLDD { get; set; }
        public string TLSDD { get; set; }
        public string NoneDD { get; set; }

        public string RequiresAuthChkHeader { get; set; }
        public string UsernameHeader { get; set; }
        public string UsernameHeaderEmptyMsg { get; set; }

        public string PasswordHeader { get; set; }
        public string PasswordHeaderEmptyMsg { get; set; }

        public string EmailAddress { get; set; }
        public string EmailAddressEmptyMsg { get; set; }
    }
}
