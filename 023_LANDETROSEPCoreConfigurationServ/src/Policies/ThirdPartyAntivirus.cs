using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using System;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    /// <summary>
    /// Represents a ThirdPartyAntivirus contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ThirdPartyAntivirus : Entity
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string productName;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string vendorName;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private bool remove;


        /// <inheritdoc />
        public ThirdPartyAntivirus()
        {
            // Each new entry gets a fresh Guid.
            Guid = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The name of the third party product.
        /// </summary>
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                // Only a different value marks the entity changed.
                if (this.productName != value)
                {
                    this.EntityChanged = true;
                }
                this.productName = value;
            }
        }

        /// <summary>
        /// The vendor of the third party product.
        /// </summary>
        public string VendorName
        {
            get
            {
                return vendorName;
            }
            set
            {
                if (this.vendorName != value)
                {
                    this.EntityChanged = true;
                }
                this.vendorName = value;
            }
        }

        /// <summary>
        /// Whether to remove the antivirus, or to not manage it (leave it alone).
        /// </summary>
        public bool Remove
        {
            get
            {
                return remove;
            }
            set
            {
                // Switching between remove and leave alone marks the entity changed.
                if (this.remove != value)
                {
                    this.EntityChanged = true;
                }
                this.remove = value;
            }
        }
    }
}
