namespace LANDETRO.Common.DirectoryElements
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A user of the directory as the services pass it around: account name, identity, mail and
    /// the state of the account.
    /// </summary>
    [DataContract]
    public class Person
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Mail { get; set; }

        /// <summary>
        /// The objectGuid of the directory object, as hex digits in stored byte order.
        /// </summary>
        [DataMember]
        public string ObjectGuid { get; set; }

        [DataMember]
        public List<string> ProxyAddresses { get; set; }

        [DataMember]
        public bool IsLocked { get; set; }

        [DataMember]
        public bool IsExpired { get; set; }

        [DataMember]
        public bool PasswordMustBeChanged { get; set; }
    }
}
