using System;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the Network Device information
    /// </summary>
    public class NetworkDevicesModel
    {
        /// <summary>
        /// The Hardware name
        /// </summary>
        public string Hardware { get; set; }

        /// <summary>
        /// The Network device access point type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The Network device MAC Address
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// The Network device IP Address
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// The Network device network mask
        /// </summary>
        public string NetworkMask { get; set; }

        /// <summary>
        /// The Network device hostname
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// The Network device DHCP server icon
        /// </summary>
        public string DHCPServerIcon { get; set; }

        /// <summary>
        /// The Network device DHCP server name
        /// </summary>
        public string DHCPServer { get; set; }

        /// <summary>
        /// The Network device DNS server name
        /// </summary>
        public string DNSServer { get; set; }

        /// <summary>
        /// The Network device gateway
        /// </summary>
        public string Gateway { get; set; }

        /// <summary>
        /// The Network device connection status
        /// </summary>
        public string Status { get; set; }
    }
}
