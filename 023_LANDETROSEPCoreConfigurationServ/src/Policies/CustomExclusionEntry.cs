using System;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    /// <summary>
    /// Represents a CustomExclusionEntry contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class CustomExclusionEntry : Entity
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string path;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string comment;

        /// <inheritdoc />
        public CustomExclusionEntry()
        {
            // Each new entry gets a fresh Guid.
            Guid = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// A path that this entry exlcudes.
        /// </summary>
        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                // String comparison is ordinal and case-sensitive, so changing only the case of a
                // path marks the entry changed.
                if (this.path != value)
                {
                    this.EntityChanged = true;
                }
                this.path = value;
            }
        }

        /// <summary>
        /// An administrator comment explaining why this path is being excluded.
        /// </summary>
        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                // A null comment and an empty one count as different values.
                if (this.comment != value)
                {
                    this.EntityChanged = true;
                }

                this.comment = value;
            }
        }
    }

}
