namespace LANDETRO.SEP.Core.PEU.Base.Proxy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Sent across service boundaries, so the password travels with the rest of the settings.
    /// </summary>
    [DataContract]
    public class SEPProxySettings
    {
        /// <summary>
        /// Username for the proxy server (optional).
        /// </summary>
        [DataMember]
        public string ProxyUsername { get; set; }

        /// <summary>
        /// Password for the proxy user (optional).
        /// </summary>
        [DataMember]
        public string ProxyPassword { get; set; }

        /// <summary>
        /// Address to the proxy server.  May be FQDN or IPv4.
        /// </summary>
        [DataMember]
        public string ProxyServerAddress { get; set; }

        /// <summary>
        /// Port number for the proxy server.
        /// </summary>
        [DataMember]
        public int ProxyPort { get; set; }

        /// <summary>
        /// No argument checks: null address, null credentials and any port number are kept as
        /// given.
        /// </summary>
        public SEPProxySettings(string proxyUsername, string proxyPassword, string proxyServerAddress, int proxyPort)
        {
            this.ProxyUsername = proxyUsername;
            this.ProxyPassword = proxyPassword;
            this.ProxyServerAddress = proxyServerAddress;
            this.ProxyPort = proxyPort;
        }

    }
}
