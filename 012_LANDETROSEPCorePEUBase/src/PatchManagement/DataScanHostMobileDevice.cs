/*
 * Describes one mobile device from scan data for XmlSerializer: identity and contact strings,
 * connection and policy times, and a list of linked accounts. Unlike the hardware classes, none of
 * the scalar properties has an XmlAttribute. Each one is therefore read and written as a child
 * element named after the property. Accounts sits in a wrapper element whose children deserialize
 * into DataScanHostMobileDeviceAccount records.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostMobileDevice
    {

        private string uniqueIDField;

        private string sourceAddressField;

        private string imeiField;

        private int sourceTypeField;

        private string phoneNumberField;

        private string userAgentField;

        private string operatorField;

        private string firstConnectTimeField;

        private string lastConnectAttemptTimeField;

        private string lastSuccessConnectTimeField;

        private string lastPolicyUpdateTimeField;

        private string mobileDevicePolicyField;

        private System.Collections.Generic.List<DataScanHostMobileDeviceAccount> accountsField;

        /// <summary>
        /// Element names must match exactly, so UniqueID needs that capitalisation; an element that
        /// is absent or cased differently leaves the string null.
        /// </summary>
        public string UniqueID
        {
            get
            {
                return this.uniqueIDField;
            }
            set
            {
                this.uniqueIDField = value;
            }
        }

        public string SourceAddress
        {
            get
            {
                return this.sourceAddressField;
            }
            set
            {
                this.sourceAddressField = value;
            }
        }

        public string Imei
        {
            get
            {
                return this.imeiField;
            }
            set
            {
                this.imeiField = value;
            }
        }

        /// <summary>
        /// SourceType is the only numeric member: an absent SourceType element leaves 0, and
        /// non-integer text makes deserialization throw.
        /// </summary>
        public int SourceType
        {
            get
            {
                return this.sourceTypeField;
            }
            set
            {
                this.sourceTypeField = value;
            }
        }

        public string PhoneNumber
        {
            get
            {
                return this.phoneNumberField;
            }
            set
            {
                this.phoneNumberField = value;
            }
        }

        public string UserAgent
        {
            get
            {
                return this.userAgentField;
            }
            set
            {
                this.userAgentField = value;
            }
        }

        public string Operator
        {
            get
            {
                return this.operatorField;
            }
            set
            {
                this.operatorField = value;
            }
        }

        /// <summary>
        /// The four time properties are plain strings, so no date format is checked, and sorting
        /// them compares text rather than points in time.
        /// </summary>
        public string FirstConnectTime
        {
            get
            {
                return this.firstConnectTimeField;
            }
            set
            {
                this.firstConnectTimeField = value;
            }
        }

        public string LastConnectAttemptTime
        {
            get
            {
                return this.lastConnectAttemptTimeField;
            }
            set
            {
                this.lastConnectAttemptTimeField = value;
            }
        }

        public string LastSuccessConnectTime
        {
            get
            {
                return this.lastSuccessConnectTimeField;
            }
            set
            {
                this.lastSuccessConnectTimeField = value;
            }
        }

        public string LastPolicyUpdateTime
        {
            get
            {
                return this.lastPolicyUpdateTimeField;
            }
            set
            {
                this.lastPolicyUpdateTimeField = value;
            }
        }

        /// <summary>
        /// MobileDevicePolicy is also stored as raw text with no structure imposed on it.
        /// </summary>
        public string MobileDevicePolicy
        {
            get
            {
                return this.mobileDevicePolicyField;
            }
            set
            {
                this.mobileDevicePolicyField = value;
            }
        }

        /// <summary>
        /// Serialized as an Accounts element with one Account child per entry, and IsNullable =
        /// false skips null entries on output. The field starts null, so code building a device in
        /// memory must assign a list before adding accounts.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Account", IsNullable = false)]
        public System.Collections.Generic.List<DataScanHostMobileDeviceAccount> Accounts
        {
            get
            {
                return this.accountsField;
            }
            set
            {
                this.accountsField = value;
            }
        }
    }
}
