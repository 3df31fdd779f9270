/*
 * Base data contract for directory entries, holding the display name, email, object GUID and
 * description shared by users and groups. Order fixes these four members' sequence in serialized
 * output, and null values are omitted.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Data
{
    [DataContract]
    [KnownType(typeof(User))]
    [KnownType(typeof(Group))]
    public class LANDETROEntry
    {
        /// <summary>
        /// Corresponds to Common Name (i.e. CN attribute or Full Name)
        /// </summary>        
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string DisplayName { get; set; }

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string EmailAddress { get; set; }

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public string ObjectGuid { get; set; }

        [DataMember(EmitDefaultValue = false, Order = 4)]
        public string Description { get; set; }



    }
}
