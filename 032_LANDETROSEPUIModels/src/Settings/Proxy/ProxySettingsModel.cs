/*
 * Carries proxy settings: an on/off flag, server address and port, and a user name and password
 * that go with RequiresAuth.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Proxy
{
    [ExcludeFromCodeCoverage]    
    public class ProxySettingsModel
    {
        public bool UseProxy { get; set; }

        public string Password { get; set; }

        public bool RequiresAuth { get; set; }

        public string ServerAddress { get; set; }

        public int ServerPort { get; set; }

        public string UserName { get; set; }
    }
}
