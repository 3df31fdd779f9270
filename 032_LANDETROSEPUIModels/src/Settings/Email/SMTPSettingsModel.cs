/*
 * Carries the outgoing mail server settings: address, port, security mode and sender email
 * address, plus a user name and password that go with RequiresAuth.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Email
{
    [ExcludeFromCodeCoverage]
    public class SMTPSettingsModel
    {        
        public string Password { get; set; }

        public bool RequiresAuth { get; set; }

        public SMTPSecurityModel SmtpSecurity { get; set; }

        public string ServerAddress { get; set; }

        public int ServerPort { get; set; }

        public string UserName { get; set; }

        public string EmailAddress { get; set; }
    }
}
