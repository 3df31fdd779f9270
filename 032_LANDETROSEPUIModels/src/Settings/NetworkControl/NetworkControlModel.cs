/*
 * Carries network control settings: default agent deployment credentials with their changed flag,
 * the controller list, the controller endpoint's enabled flag, protocol, port and auth
 * credentials, and an active tenant master flag.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.NetworkControl
{
    [ExcludeFromCodeCoverage]
    public class NetworkControlModel
    {
        public string Username { get; set; }
        public string Password { get; set; }

        //True only if the password was changed by the user. 
        public bool IsAgentDeploymentPasswordChanged { get; set; }

        /// <summary>
        /// No initializer, so this is null until a caller assigns a list.
        /// </summary>
        public List<NetworkControlControllerModel> Controllers { get; set; }


        public bool IsControllerEndpointEnabled { get; set; }
        public int ControllerEndpointProtocol { get; set; }
        public int ControllerEndpointPort { get; set; }
        public bool IsControllerEndpointRequiresAuth { get; set; }
        public string ControllerEndpointUsername { get; set; }
        public string ControllerEndpointPassword { get; set; }

        public bool IsActiveTenantMaster { get; set; }
    }

}
