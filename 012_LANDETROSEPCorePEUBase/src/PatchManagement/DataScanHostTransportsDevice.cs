/*
 * Plain data classes that XmlSerializer fills from, and writes back to, parts of a scan result XML
 * document: network cards, UDP ports, USB devices, user accounts, logged-on sessions, deployments,
 * scan errors, cache pairs, mobile device policies and result categories. Each class only stores
 * values: every property is a get/set over a private field, with no checks or conversion. The
 * attributes on each property decide whether it maps to an XML attribute or to a child element.
 * DataScanHostTransportsDevice is the only class here that is also a WCF data contract, so it can
 * also pass through DataContractSerializer.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

	/// <summary>
	/// AnonymousType=true makes XmlSerializer treat this as an inline type with no schema type name
	/// of its own. The DataContract attribute makes DataContractSerializer opt-in, so it serializes
	/// only the properties marked DataMember. The private fields carry no DataMember, so they are
	/// reached only through those properties.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[DataContract]
	public class DataScanHostTransportsDevice {
		
		/// <summary>
		/// Every field in this class is a string. Values that read as flags, addresses or lists,
		/// such as DHCPEnabled or DNSServers, are stored as the raw text from the document, and any
		/// parsing is left to the caller.
		/// </summary>
		private string cardNameField;
		
		private string mACAddressField;
		
		private string iPAddressesField;
		
		private string hostNameField;
		
		private string domainField;
		
		private string dHCPEnabledField;
		
		private string dHCPServerField;
		
		private string dNSServersField;
		
		private string gatewaysField;
		
		private string wEPField;
		
		private string sSIDField;
		
		private string statusField;
		
		private string nameField;

        private string iP6Field;

        private string bCastField;

        private string nMaskField;

        private string vendorField;

        private string descrField;

        private string serialNumberField;

        /// <summary>
        /// With no Name given, both the data member name and the XmlSerializer element name come
        /// from the property name. Renaming a property therefore changes the element it reads and
        /// writes.
        /// </summary>
        [DataMember]
		public string CardName {
			get {
				return this.cardNameField;
			}
			set {
				this.cardNameField = value;
			}
		}

        [DataMember]
        public string MACAddress
        {
			get {
				return this.mACAddressField;
			}
			set {
				this.mACAddressField = value;
			}
		}

        [DataMember]
        public string IPAddresses {
			get {
				return this.iPAddressesField;
			}
			set {
				this.iPAddressesField = value;
			}
		}

        [DataMember]
        public string HostName {
			get {
				return this.hostNameField;
			}
			set {
				this.hostNameField = value;
			}
		}

        [DataMember]
        public string Domain {
			get {
				return this.domainField;
			}
			set {
				this.domainField = value;
			}
		}

        [DataMember]
        public string DHCPEnabled {
			get {
				return this.dHCPEnabledField;
			}
			set {
				this.dHCPEnabledField = value;
			}
		}

        [DataMember]
        public string DHCPServer {
			get {
				return this.dHCPServerField;
			}
			set {
				this.dHCPServerField = value;
			}
		}

        [DataMember]
        public string DNSServers {
			get {
				return this.dNSServersField;
			}
			set {
				this.dNSServersField = value;
			}
		}

        [DataMember]
        public string Gateways {
			get {
				return this.gatewaysField;
			}
			set {
				this.gatewaysField = value;
			}
		}

        [DataMember]
        public string WEP {
			get {
				return this.wEPField;
			}
			set {
				this.wEPField = value;
			}
		}

        [DataMember]
        public string SSID {
			get {
				return this.sSIDField;
			}
			set {
				this.sSIDField = value;
			}
		}

        [DataMember]
        public string Status {
			get {
				return this.statusField;
			}
			set {
				this.statusField = value;
			}
		}

        [DataMember]
        public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}

        [DataMember]
        public string IP6
        {
            get
            {
                return iP6Field;
            }
            set
            {
                iP6Field = value;
            }
        }

        [DataMember]
        public string BCast
        {
            get
            {
                return bCastField;
            }
            set
            {
                bCastField = value;
            }
        }

        [DataMember]
        public string NMask
        {
            get
            {
                return nMaskField;
            }
            set
            {
                nMaskField = value;
            }
        }

        [DataMember]
        public string Vendor
        {
            get
            {
                return vendorField;
            }
            set
            {
                vendorField = value;
            }
        }

        /// <summary>
        /// The lowercase name is the element and data member name on the wire, and matching is
        /// case-sensitive. Changing it to Descr would stop existing documents from filling this
        /// value.
        /// </summary>
        [DataMember]
        public string descr
        {
            get
            {
                return descrField;
            }
            set
            {
                descrField = value;
            }
        }

        [DataMember]
        public string SerialNumber
        {
            get
            {
                return serialNumberField;
            }
            set
            {
                serialNumberField = value;
            }
        }
    }

	/// <summary>
	/// This class has no DataContract, so only XmlSerializer handles it. Every property except
	/// lines is an XML attribute on the port element.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanHostUdp_portsPort {
		
		private string linesField;
		
		/// <summary>
		/// For int attributes, a missing attribute leaves the default 0, so 0 cannot be told apart
		/// from an absent value. Attribute text that is not a valid integer makes XmlSerializer
		/// fail the whole deserialization instead of skipping the value.
		/// </summary>
		private int nameField;
		
		private string descField;
		
		private int isTrojanField;
		
		private int processIDField;
		
		private string processNameField;
		
		private string serviceField;

        /// <summary>
        /// lines has no XmlAttribute, so it is read from a child element named lines, unlike the
        /// other members.
        /// </summary>
        public string lines
        {
			get {
				return this.linesField;
			}
			set {
				this.linesField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int name
        {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string desc
        {
			get {
				return this.descField;
			}
			set {
				this.descField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int isTrojan
        {
			get {
				return this.isTrojanField;
			}
			set {
				this.isTrojanField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ProcessID
        {
			get {
				return this.processIDField;
			}
			set {
				this.processIDField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProcessName
        {
			get {
				return this.processNameField;
			}
			set {
				this.processNameField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string service
        {
			get {
				return this.serviceField;
			}
			set {
				this.serviceField = value;
			}
		}
    }

	/// <summary>
	/// The device list uses XmlElement("device"), so each item is a repeated device element placed
	/// directly under this element, with no wrapping list element. This differs from the wrapped
	/// array in DataScanMobileDevicePolicy.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanHostUsb {
		
		/// <summary>
		/// The list starts null and nothing here creates it, so code that reads device must handle
		/// null when the object was built in code.
		/// </summary>
		private System.Collections.Generic.List<DataScanHostUsbDevice> deviceField;
		
		private int enableField;

		[System.Xml.Serialization.XmlElementAttribute("device")]
		public System.Collections.Generic.List<DataScanHostUsbDevice> device {
			get {
				return this.deviceField;
			}
			set {
				this.deviceField = value;
			}
		}

		/// <summary>
		/// enable is an int attribute, not a bool, so the document's value is kept as a number. A
		/// missing attribute reads as 0.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int enable {
			get {
				return this.enableField;
			}
			set {
				this.enableField = value;
			}
		}
    }

	/// <summary>
	/// Every member of this class is an XML attribute on the device element.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanHostUsbDevice {
		
		private string nameField;
		
		private string descriptionField;
		
		private string manufacturerField;
		
		private string classguidField;
		
		/// <summary>
		/// whitestatus is an int attribute; non-numeric text fails deserialization and a missing
		/// attribute reads as 0.
		/// </summary>
		private int whitestatusField;
		
		private string vendorField;

        private string serialNumberField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name
        {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description
        {
			get {
				return this.descriptionField;
			}
			set {
				this.descriptionField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string manufacturer
        {
			get {
				return this.manufacturerField;
			}
			set {
				this.manufacturerField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string classguid
        {
			get {
				return this.classguidField;
			}
			set {
				this.classguidField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int whitestatus
        {
			get {
				return this.whitestatusField;
			}
			set {
				this.whitestatusField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string vendor
        {
			get {
				return this.vendorField;
			}
			set {
				this.vendorField = value;
			}
		}

        /// <summary>
        /// XmlAttribute() is the short form of XmlAttributeAttribute() and behaves the same. The
        /// attribute name is SerialNumber with that exact casing, unlike the lowercase names beside
        /// it.
        /// </summary>
        [XmlAttribute()]
        public string SerialNumber
        {
            get
            {
                return this.serialNumberField;
            }
            set
            {
                this.serialNumberField = value;
            }
        }
    }

	/// <summary>
	/// Only name and enabled are attributes on the user element; every other property is read from
	/// a child element named exactly like the property.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanHostUsersUser {
		
		private string fullNameField;
		
		private string privilegeField;
		
		private string flagsField;
		
		private string homedirField;
		
		private string commentField;
		
		private string userCommentField;
		
		private string scriptPathField;
		
		private string workstationsField;
		
		/// <summary>
		/// Logons and BadPasswordsCount are ints parsed from element text, while LastLogon and
		/// PasswordChangedTimestamp stay strings, so no date format is checked here.
		/// </summary>
		private int logonsField;
		
		private string lastLogonField;
		
		private string passwordChangedTimestampField;
		
		private int badPasswordsCountField;
		
		private string loginShellField;
		
		private string nameField;
		
		private int enabledField;

		public string FullName {
			get {
				return this.fullNameField;
			}
			set {
				this.fullNameField = value;
			}
		}

		public string Privilege {
			get {
				return this.privilegeField;
			}
			set {
				this.privilegeField = value;
			}
		}

		public string Flags {
			get {
				return this.flagsField;
			}
			set {
				this.flagsField = value;
			}
		}

		public string Homedir {
			get {
				return this.homedirField;
			}
			set {
				this.homedirField = value;
			}
		}

		public string Comment {
			get {
				return this.commentField;
			}
			set {
				this.commentField = value;
			}
		}

		public string UserComment {
			get {
				return this.userCommentField;
			}
			set {
				this.userCommentField = value;
			}
		}

		public string ScriptPath {
			get {
				return this.scriptPathField;
			}
			set {
				this.scriptPathField = value;
			}
		}

		public string Workstations {
			get {
				return this.workstationsField;
			}
			set {
				this.workstationsField = value;
			}
		}

		public int Logons {
			get {
				return this.logonsField;
			}
			set {
				this.logonsField = value;
			}
		}

		public string LastLogon {
			get {
				return this.lastLogonField;
			}
			set {
				this.lastLogonField = value;
			}
		}

		public string PasswordChangedTimestamp {
			get {
				return this.passwordChangedTimestampField;
			}
			set {
				this.passwordChangedTimestampField = value;
			}
		}

		public int BadPasswordsCount {
			get {
				return this.badPasswordsCountField;
			}
			set {
				this.badPasswordsCountField = value;
			}
		}

		public string LoginShell {
			get {
				return this.loginShellField;
			}
			set {
				this.loginShellField = value;
			}
		}

		/// <summary>
		/// name and enabled become attributes on the user element itself, not child elements like
		/// the rest of the class.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int enabled {
			get {
				return this.enabledField;
			}
			set {
				this.enabledField = value;
			}
		}
    }

	/// <summary>
	/// Every member is an XML attribute, and the underscored property names are the attribute names
	/// used in the document.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanHostUsers_logged_onUser {
		
		private string user_nameField;
		
		private string ttyField;
		
		private string applicationField;
		
		private int user_typeField;
		
		/// <summary>
		/// logon_date stays a string, while elapsed_time, idle_time, items_count and user_flags are
		/// ints. A malformed date is therefore kept as text, but malformed numbers fail
		/// deserialization.
		/// </summary>
		private string logon_dateField;
		
		private int elapsed_timeField;
		
		private int idle_timeField;
		
		private int items_countField;
		
		private int user_flagsField;
		
		private string client_typeField;

        private string transportField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string user_name
        {
			get {
				return this.user_nameField;
			}
			set {
				this.user_nameField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string tty
        {
			get {
				return this.ttyField;
			}
			set {
				this.ttyField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string application
        {
			get {
				return this.applicationField;
			}
			set {
				this.applicationField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int user_type
        {
			get {
				return this.user_typeField;
			}
			set {
				this.user_typeField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string logon_date
        {
			get {
				return this.logon_dateField;
			}
			set {
				this.logon_dateField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int elapsed_time
        {
			get {
				return this.elapsed_timeField;
			}
			set {
				this.elapsed_timeField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int idle_time
        {
			get {
				return this.idle_timeField;
			}
			set {
				this.idle_timeField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int items_count
        {
			get {
				return this.items_countField;
			}
			set {
				this.items_countField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int user_flags
        {
			get {
				return this.user_flagsField;
			}
			set {
				this.user_flagsField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string client_type
        {
			get {
				return this.client_typeField;
			}
			set {
				this.client_typeField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string transport
        {
			get {
				return this.transportField;
			}
			set {
				this.transportField = value;
			}
		}
    }

	/// <summary>
	/// Every member is an attribute. DateStarted and DateEnded are strings, so their format is
	/// never checked during deserialization. Type, Scheduled and TaskID are ints that read as 0
	/// when missing.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanDeployments {
		
		private int typeField;
		
		private string dateStartedField;
		
		private string dateEndedField;
		
		private int scheduledField;
		
		private int taskIDField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int Type {
			get {
				return this.typeField;
			}
			set {
				this.typeField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string DateStarted {
			get {
				return this.dateStartedField;
			}
			set {
				this.dateStartedField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string DateEnded {
			get {
				return this.dateEndedField;
			}
			set {
				this.dateEndedField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int Scheduled {
			get {
				return this.scheduledField;
			}
			set {
				this.scheduledField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int TaskID {
			get {
				return this.taskIDField;
			}
			set {
				this.taskIDField = value;
			}
		}
	}

	/// <summary>
	/// Every member is a child element. WindowsErrCode is a string, so an error code is kept as
	/// written, in any notation, rather than converted to a number.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanScansError {
		
		private string textField;
		
		private string windowsErrCodeField;
		
		private string contextField;
		
		private string timestampField;

		public string Text {
			get {
				return this.textField;
			}
			set {
				this.textField = value;
			}
		}

		public string WindowsErrCode {
			get {
				return this.windowsErrCodeField;
			}
			set {
				this.windowsErrCodeField = value;
			}
		}

		public string Context {
			get {
				return this.contextField;
			}
			set {
				this.contextField = value;
			}
		}

		public string Timestamp {
			get {
				return this.timestampField;
			}
			set {
				this.timestampField = value;
			}
		}
    }

	/// <summary>
	/// A name and value pair, both child elements holding plain text.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanCache {
		
		private string nameField;
		
		private string valueField;
		
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		public string Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}
	}

	/// <summary>
	/// Name, SourceAddress and SourceType are child elements. SourceType is an int that reads as 0
	/// when missing.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanMobileDevicePolicy {
		
		private string nameField;
		
		private string sourceAddressField;
		
		private int sourceTypeField;
		
		private System.Collections.Generic.List<DataScanMobileDevicePolicyMobileDeviceDetail> mobileDeviceDetailsField;

		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		public string SourceAddress {
			get {
				return this.sourceAddressField;
			}
			set {
				this.sourceAddressField = value;
			}
		}
		
		public int SourceType {
			get {
				return this.sourceTypeField;
			}
			set {
				this.sourceTypeField = value;
			}
		}
		
		/// <summary>
		/// XmlArrayItem makes the list a wrapping MobileDeviceDetails element that holds one
		/// MobileDeviceDetail element per entry, unlike the unwrapped device list in
		/// DataScanHostUsb. The list starts null until it is set or deserialized.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("MobileDeviceDetail", IsNullable=false)]
		public System.Collections.Generic.List<DataScanMobileDevicePolicyMobileDeviceDetail> MobileDeviceDetails {
			get {
				return this.mobileDeviceDetailsField;
			}
			set {
				this.mobileDeviceDetailsField = value;
			}
		}
	}

	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanMobileDevicePolicyMobileDeviceDetail {
		
		private string nameField;
		
		private string valueField;
		
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		public string Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}
	}

	/// <summary>
	/// Every member is an attribute of the category element.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class DataScanHostCategoriesOfResultsCategoryOfResults {
		
		private string resultsCategoryNameField;
		
		/// <summary>
		/// WasCollected and ResultsDidNotChangeSinceScanID are ints, so absent attributes read as
		/// 0, the same value an explicit 0 gives.
		/// </summary>
		private int wasCollectedField;
		
		private int resultsDidNotChangeSinceScanIDField;

        private string messageNameField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ResultsCategoryName
        {
			get {
				return this.resultsCategoryNameField;
			}
			set {
				this.resultsCategoryNameField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int WasCollected
        {
			get {
				return this.wasCollectedField;
			}
			set {
				this.wasCollectedField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ResultsDidNotChangeSinceScanID
        {
			get {
				return this.resultsDidNotChangeSinceScanIDField;
			}
			set {
				this.resultsDidNotChangeSinceScanIDField = value;
			}
		}

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MessageName
        {
            get
            {
                return this.messageNameField;
            }
            set
            {
                this.messageNameField = value;
            }
        }
    }
}
