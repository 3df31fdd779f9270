/*
 * Data contract describing the machine's operating system inside AgentSystemInfo. BuildNumber
 * stays a string, while the service-pack major and minor numbers are nullable 16-bit values that
 * stay null when unset.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base.WMI
{
    [DataContract]
    public class OperatingSystem
    {
        [DataMember]
        public string BuildNumber { get; set; }

        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public string CSName { get; set; }

        [DataMember]
        public string OSArchitecture { get; set; }

        [DataMember]
        public UInt16? ServicePackMajorVersion { get; set; }

        [DataMember]
        public UInt16? ServicePackMinorVersion { get; set; }

        [DataMember]
        public string SystemDrive { get; set; }
    }
}
