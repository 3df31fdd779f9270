/*
 * Describes one network adapter as a serializable record whose fields are all strings, DhcpEnabled
 * included, so values are stored as given and not parsed or checked here. Hardware points back to
 * the owning AssetTrackingHardware. Which of its four lists holds the card is the only sign of the
 * card's kind, since it has no type field of its own.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class NetworkCard : Entry
    {
        [DataMember]
        public AssetTrackingHardware Hardware { get; set; }
        [DataMember]
        public string CardName { get; set; }
        [DataMember]
        public string MacAddress { get; set; }
        [DataMember]
        public string IpAddresses { get; set; }
        [DataMember]
        public string HostName { get; set; }
        [DataMember]
        public string Domain { get; set; }
        [DataMember]
        public string DhcpEnabled { get; set; }
        [DataMember]
        public string DhcpServer { get; set; }
        [DataMember]
        public string DnsServers { get; set; }
        [DataMember]
        public string Gateways { get; set; }
        [DataMember]
        public string Wep { get; set; }
        [DataMember]
        public string Ssid { get; set; }
        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Ip6 { get; set; }
        [DataMember]
        public string Bcast { get; set; }
        [DataMember]
        public string Nmask { get; set; }
        [DataMember]
        public string Vendor { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }

    }
}
