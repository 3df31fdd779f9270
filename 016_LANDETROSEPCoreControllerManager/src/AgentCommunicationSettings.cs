/*
 * Data contracts for agent setup. AgentCommunicationSettings carries the server, proxy and
 * update-proxy addresses with their user names and passwords, plus a certificate-validation flag.
 * AgentInstallerResponse carries an installer's raw bytes with its version, size and checksum.
 * Every property carries DataMember, so all of them are included when an instance is serialized
 * through its data contract.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public class AgentCommunicationSettings
    {
        [DataMember]
        public string ServerAddress { get; set; }
        [DataMember]
        public string ServerAddressesList { get; set; }
        [DataMember]
        public string ServerUser { get; set; }
        [DataMember]
        public string ServerPassword { get; set; }
        [DataMember]
        public string ProxyAddress { get; set; }
        [DataMember]
        public string ProxyUser { get; set; }
        [DataMember]
        public string ProxyPassword { get; set; }
        [DataMember]
        public bool ValidateCertificate { get; set; }
        [DataMember]
        public string UpdateProxyAddress { get; set; }
        [DataMember]
        public string UpdateProxyAddressesList { get; set; }
        [DataMember]
        public string UpdateProxyUser { get; set; }
        [DataMember]
        public string UpdateProxyPassword { get; set; }
    }
    /// <summary>
    /// Holds the installer bytes next to a declared size and checksum string. Nothing in this class
    /// checks that InstallerSize or InstallerCheckSum agree with InstallerData.
    /// </summary>
    [DataContract]
    public class AgentInstallerResponse
    {
        [DataMember]
        public string InstallerVersion { get; set; }
        [DataMember]
        public long InstallerSize { get; set; }
        [DataMember]
        public string InstallerCheckSum { get; set; }
        [DataMember]
        public byte[] InstallerData { get; set; }
    }
}
