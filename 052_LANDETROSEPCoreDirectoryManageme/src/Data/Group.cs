/*
 * Group data contract adding Name and SID to the inherited entry fields; null members are omitted
 * when serialized.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Data
{
    [DataContract]
    public class Group : LANDETROEntry
    {
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string SID { get; set; }
    }
}
