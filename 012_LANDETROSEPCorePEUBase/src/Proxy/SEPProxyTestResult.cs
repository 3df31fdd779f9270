namespace LANDETRO.SEP.Core.PEU.Base.Proxy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Returned by a proxy connection test; ResultStatus gives the overall outcome and
    /// ResultStatusCode the specific reason on failure.
    /// </summary>
    [DataContract]
    public class SEPProxyTestResult
    {
        /// <summary>
        /// Result of test.
        /// </summary>
        [DataMember]
        public SEPProxyStatus ResultStatus { get; set; }

        /// <summary>
        /// Specific reason proxy test failed.
        /// </summary>
        [DataMember]
        public SEPProxyStatusCode ResultStatusCode { get; set; }

        /// <summary>
        /// Additional details on connection status.
        /// </summary>
        [DataMember]
        public string DetailedMessage { get; set; }
    }
}
