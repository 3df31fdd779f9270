using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base.Misc
{
    /// <summary>
    /// The private field carries DataMember, so WCF fills regValue directly on deserialization,
    /// even though Value has no setter.
    /// </summary>
    [DataContractAttribute]
    public class RegistryMessage
    {
        [DataMemberAttribute]
        private string regValue;

        /// <summary>
        /// Value of the message
        /// </summary>
        public string Value
        {
            get
            {
                return this.regValue;
            }
        }

        /// <summary>
        /// Default constructor is used by WCF serializer and should not be used
        /// </summary>
        public RegistryMessage()
            : this(string.Empty)
        {
        }

        public RegistryMessage(string value)
        {
            // Null, empty or whitespace-only input is stored as an empty string, so Value is never
            // null for instances built through these constructors.
            this.regValue = (!string.IsNullOrWhiteSpace(value)) ? value : string.Empty;
        }
    }
}
