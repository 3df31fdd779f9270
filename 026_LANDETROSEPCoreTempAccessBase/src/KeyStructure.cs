/*
 * WCF data contract of four integers that GetTempAccessCode receives with a request key; plain
 * properties check no units or ranges.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.TempAccess.Base
{
    [DataContract]
    public class KeyStructure
    {
        [DataMember]
        public int StartTime { get; set; }

        [DataMember]
        public int EndTime { get; set; }

        [DataMember]
        public int DeviceClasses { get; set; }

        [DataMember]
        public int Duration { get; set; }
    }
}
