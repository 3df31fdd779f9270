/*
 * Carries the text for the proxy settings page: section header and description, test button
 * caption, the ProxyChk and RequiresAuthChkHeader texts, and for address, port, username and
 * password a header with its empty-field message.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.Proxy.Page
{
    [ExcludeFromCodeCoverage]
    public class ProxyViewModel : LocalizableModel
    {
        public string SectionName { get; set; }

        public string SectionDescription { get; set; }

        public string TestProxyBtn { get; set; }

        public string ProxyChk { get; set; }

        public string AddressHeader { get; set; }
        public string AddressEmptyMsg { get; set; }

        public string PortHeader { get; set; }
        public string PortEmptyMsg { get; set; }

        public string RequiresAuthChkHeader { get; set; }

        public string UsernameHeader { get; set; }
        public string UsernameEmptyMsg { get; set; }
                
        public string PasswordHeader { get; set; }
        public string PasswordEmptyMsg { get; set; }

    }
}
