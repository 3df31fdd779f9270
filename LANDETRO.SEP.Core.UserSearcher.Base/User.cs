/*
 * Carries one user or group found by a directory search across the WCF boundary; each property is
 * a DataMember, so all of them are serialized.
 */
namespace LANDETRO.SEP.Core.UserSearcher.Base
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A user or group found in a directory.
    /// </summary>
    [DataContract]
    public class User
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public string SID { get; set; }

        [DataMember]
        public string Domain { get; set; }

        /// <summary>
        /// Users and groups come back in the same list; this flag tells them apart.
        /// </summary>
        [DataMember]
        public bool IsGroup { get; set; }
    }
}
