/*
 * Carries the text for the network control page as string properties: section header and
 * description, default credential labels, controller list labels and controller endpoint labels.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.NetworkControl.Page
{
    [ExcludeFromCodeCoverage]    
    public class NetworkControlViewModel : LocalizableModel
    {
        public string SectionName { get; set; }

        public string SectionDescription { get; set; }

        /// <summary>
        /// Labels and descriptions for the default username and password fields.
        /// </summary>
        public string DefaultCredentialsLbl { get; set; }
        public string UsernameHeader { get; set; }
        public string PasswordHeader { get; set; }
        public string UsernameDescription { get; set; }
        public string PasswordDescription { get; set; }

        /// <summary>
        /// Controller list texts, including the message used when there are no network controllers.
        /// </summary>
        public string Controllers { get; set; }
        public string IPAddress { get; set; }
        public string LastSeen { get; set; }
        public string CredentialsFor { get; set; }
        public string UseDefaultCredentials { get; set; }
        public string NoNetworkControllers { get; set; }
        
        /// <summary>
        /// Endpoint texts, including the HTTP and HTTPS protocol choices and the edit and remove
        /// captions.
        /// </summary>
        public string ControllerEndpoint { get; set; }
        public string ControllerEndpointDesc { get; set; }
        public string Protocol { get; set; }
        public string Port { get; set; }
        public string RequiresAuthentication { get; set; }
        public string Edit { get; set; }
        public string Remove { get; set; }
        public string HTTP { get; set; }
        public string HTTPS { get; set; }
        public string ControllerEndpointPort { get; set; }
    }
}
