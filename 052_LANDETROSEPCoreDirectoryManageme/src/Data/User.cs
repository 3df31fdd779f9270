/*
 * User data contract adding Username, FirstName and LastName to the inherited entry fields; null
 * members are omitted from serialized output, as for Group.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Data
{
    [DataContract]
    public class User : LANDETROEntry
    {
        [DataMember(EmitDefaultValue = false)]
        public string Username { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string FirstName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string LastName { get; set; }
    }
}
