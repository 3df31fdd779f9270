/*
 * Data contract identifying a controller by host name, IP address and a GUID, all kept as strings.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
    [DataContract]
    public class ControllerInfo
    {
        [DataMember]
        public string Hostname { get; set; }
        [DataMember]
        public string IpAddress { get; set; }
        [DataMember]
        public string Guid { get; set; }
    }
}
