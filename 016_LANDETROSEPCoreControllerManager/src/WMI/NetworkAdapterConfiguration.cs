/*
 * Data contract for one network adapter's description, MAC address and IP addresses. IpAddress is
 * a list, so one adapter can carry several addresses.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base.WMI
{
    [DataContract]
    public class NetworkAdapterConfiguration
    {
        [DataMember]
        public List<string> IpAddress { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string MacAddress { get; set; }
    }
}
