/*
 * Data contract naming a user or a group, told apart by IsGroup, within a tenant; null members are
 * still serialized.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Data
{
    [DataContract]
    public class GroupUserModel
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsGroup { get; set; }

        [DataMember]
        public string TenantName { get; set; }
    }
}
