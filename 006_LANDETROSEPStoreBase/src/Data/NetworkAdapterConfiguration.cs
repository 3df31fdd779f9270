/*
 * One network adapter of an agent system, holding its description, MAC address and list of
 * IpAddress entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class NetworkAdapterConfiguration : Entry
    {
        /// <summary>
        /// Link to the owning AgentSystemInfo, kept out of the data contract.
        /// </summary>
        public int AgentSystemInfoId { get; set; }
        public AgentSystemInfo SystemInfo { get; set; }

        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public List<IpAddress> IpAddress { get; set; }
        [DataMember]
        public string MacAddress { get; set; }
    }
}
