/*
 * Data contract for a machine's BIOS details inside AgentSystemInfo. ReleaseDate is nullable, so
 * an unset date stays null rather than DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base.WMI
{
    [DataContract]
    public class BIOS
    {
        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DateTime? ReleaseDate { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }
    }
}
