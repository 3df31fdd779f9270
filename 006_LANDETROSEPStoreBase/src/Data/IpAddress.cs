/*
 * One address string that belongs to a network adapter configuration.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class IpAddress : Entry
    {
        /// <summary>
        /// The adapter key and reference are not data members, so only Value travels in
        /// serialization.
        /// </summary>
        public int NetworkAdapterConfigurationId { get; set; }
        public NetworkAdapterConfiguration AdapterCofig { get; set; }

        [DataMember]
        public string Value { get; set; }

        public IpAddress()
        {
        }

        public IpAddress(string value)
        {
            Value = value;

        }
    }
}
