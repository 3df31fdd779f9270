/*
 * Describes a controller endpoint's protocol, port and credential settings as data contract
 * members.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    [DataContract]
    public class ControllerEndpoint
    {
        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public ControllerEndpointProtocol Protocol { get; set; }

        [DataMember]
        public int Port { get; set; }

        [DataMember]
        public bool CredentialsRequired { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// These defaults apply only to instances built with new, such as the one CSPlatform
        /// creates; UserName and Password stay null.
        /// </summary>
        public ControllerEndpoint()
        {
            Enabled = false;
            Protocol = ControllerEndpointProtocol.Http;
            Port = 80;
        }
    }
}
