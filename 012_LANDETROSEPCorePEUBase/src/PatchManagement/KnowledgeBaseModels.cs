/*
 * Describes, as classes for XmlSerializer, an XML document whose root Data element holds a
 * ProductVersion element and any number of Scan elements. Each Scan becomes a DataScan. Its child
 * elements hold nested objects or wrapped lists, and its flags, counters and identifiers come from
 * XML attributes on the Scan element. The IPsToScan child becomes a DataScanIPsToScan, which reads
 * two attributes plus the element's own text. The classes below hold only state: every property is
 * a plain getter and setter over a private field, so no defaulting or validation happens here, and
 * any rule on the values rests with the code that reads them.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    using System.Xml.Serialization;
    using System.Collections.Generic;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Data
    {
        /// <summary>
        /// Read from the ProductVersion child element as plain text; no version format is parsed or
        /// checked.
        /// </summary>
        private string productVersionField;

        /// <summary>
        /// Filled from Scan elements that sit directly under the root with no wrapping element,
        /// because the property carries XmlElement rather than XmlArray; the list keeps their
        /// document order.
        /// </summary>
        private List<DataScan> scanField;

        /// <remarks/>
        public string ProductVersion
        {
            get
            {
                // Returns the stored field unchanged; every accessor in these classes is a direct
                // field read or write with no side effects.
                return this.productVersionField;
            }
            set
            {
                this.productVersionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Scan")]
        public List<DataScan> Scan
        {
            get
            {
                return this.scanField;
            }
            set
            {
                this.scanField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScan
    {
        /// <summary>
        /// AnonymousType = true on these classes makes each one the unnamed schema type of the
        /// element that holds it, not a named type of its own.
        /// </summary>
        private DataScanIPsToScan iPsToScanField;

        /// <summary>
        /// The hosts property maps to a wrapper element named hosts, in that lowercase spelling,
        /// whose items are host elements; with IsNullable = false the items are written without
        /// xsi:nil.
        /// </summary>
        private List<DataScanHost> hostsField;

        private DataScanDeployments deploymentsField;

        /// <summary>
        /// ScansErrors, Caches and MobileDevicePolicies follow the same pattern: the wrapper
        /// element takes the property name, and each item takes the singular name given in
        /// XmlArrayItem.
        /// </summary>
        private List<DataScanScansError> scansErrorsField;

        private List<DataScanCache> cachesField;

        private List<DataScanMobileDevicePolicy> mobileDevicePoliciesField;

        /// <summary>
        /// From here down, each field backs an XML attribute on the Scan element rather than a
        /// child element.
        /// </summary>
        private string uIScanField;

        /// <summary>
        /// Int attributes such as Session are parsed as integers: an absent attribute leaves 0, and
        /// non-numeric text makes deserialization throw.
        /// </summary>
        private int sessionField;

        private string profileField;

        /// <summary>
        /// CreatedOn stays the raw attribute string; no date parsing happens, so its format is
        /// whatever the document supplied.
        /// </summary>
        private string createdOnField;

        /// <summary>
        /// ReadOnly, ScansEnded, profilesenabled, ScheduledScan, the three AutoremediationEnabled_
        /// values and AgentScan are plain ints, so any integer in the attribute is accepted;
        /// nothing here limits them to a fixed set of values.
        /// </summary>
        private int readOnlyField;

        private int scansEndedField;

        /// <summary>
        /// XmlSerializer matches attribute names case-sensitively against the property name, so
        /// profilesenabled must stay lowercase in the document; renaming the property changes the
        /// XML it reads and writes.
        /// </summary>
        private int profilesenabledField;

        /// <summary>
        /// Stored exactly as given, with no unit conversion or range check.
        /// </summary>
        private int scanDurationField;

        private int scheduledScanField;

        private string iidField;

        private int scannedItemsCountField;

        /// <summary>
        /// The attribute names include the underscore exactly as it appears in these property
        /// names.
        /// </summary>
        private int autoremediationEnabled_MissingPatchesField;

        private int autoremediationEnabled_MissingServicePacksField;

        private int autoremediationEnabled_UninstallApplicationsField;

        private int agentScanField;

        /// <summary>
        /// Uid and Iid are kept as strings, with no format or uniqueness check.
        /// </summary>
        private string uidField;

        /// <remarks/>
        public DataScanIPsToScan IPsToScan
        {
            get
            {
                return this.iPsToScanField;
            }
            set
            {
                this.iPsToScanField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("host", IsNullable = false)]
        public List<DataScanHost> hosts
        {
            get
            {
                return this.hostsField;
            }
            set
            {
                this.hostsField = value;
            }
        }

        /// <remarks/>
        public DataScanDeployments Deployments
        {
            get
            {
                return this.deploymentsField;
            }
            set
            {
                this.deploymentsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ScansError", IsNullable = false)]
        public List<DataScanScansError> ScansErrors
        {
            get
            {
                return this.scansErrorsField;
            }
            set
            {
                this.scansErrorsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Cache", IsNullable = false)]
        public List<DataScanCache> Caches
        {
            get
            {
                return this.cachesField;
            }
            set
            {
                this.cachesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("MobileDevicePolicy", IsNullable = false)]
        public List<DataScanMobileDevicePolicy> MobileDevicePolicies
        {
            get
            {
                return this.mobileDevicePoliciesField;
            }
            set
            {
                this.mobileDevicePoliciesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UIScan
        {
            get
            {
                return this.uIScanField;
            }
            set
            {
                this.uIScanField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Session
        {
            get
            {
                return this.sessionField;
            }
            set
            {
                this.sessionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Profile
        {
            get
            {
                return this.profileField;
            }
            set
            {
                this.profileField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CreatedOn
        {
            get
            {
                return this.createdOnField;
            }
            set
            {
                this.createdOnField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ReadOnly
        {
            get
            {
                return this.readOnlyField;
            }
            set
            {
                this.readOnlyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ScansEnded
        {
            get
            {
                return this.scansEndedField;
            }
            set
            {
                this.scansEndedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int profilesenabled
        {
            get
            {
                return this.profilesenabledField;
            }
            set
            {
                this.profilesenabledField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ScanDuration
        {
            get
            {
                return this.scanDurationField;
            }
            set
            {
                this.scanDurationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ScheduledScan
        {
            get
            {
                return this.scheduledScanField;
            }
            set
            {
                this.scheduledScanField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Iid
        {
            get
            {
                return this.iidField;
            }
            set
            {
                this.iidField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int ScannedItemsCount
        {
            get
            {
                return this.scannedItemsCountField;
            }
            set
            {
                this.scannedItemsCountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AutoremediationEnabled_MissingPatches
        {
            get
            {
                return this.autoremediationEnabled_MissingPatchesField;
            }
            set
            {
                this.autoremediationEnabled_MissingPatchesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AutoremediationEnabled_MissingServicePacks
        {
            get
            {
                return this.autoremediationEnabled_MissingServicePacksField;
            }
            set
            {
                this.autoremediationEnabled_MissingServicePacksField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AutoremediationEnabled_UninstallApplications
        {
            get
            {
                return this.autoremediationEnabled_UninstallApplicationsField;
            }
            set
            {
                this.autoremediationEnabled_UninstallApplicationsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int AgentScan
        {
            get
            {
                return this.agentScanField;
            }
            set
            {
                this.agentScanField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Uid
        {
            get
            {
                return this.uidField;
            }
            set
            {
                this.uidField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanIPsToScan
    {
        /// <summary>
        /// ProcessID is a string attribute, so its text is never parsed as a number and any content
        /// is accepted.
        /// </summary>
        private string processIDField;

        private string logonTypeField;

        /// <summary>
        /// Because Value carries XmlText, it takes the text content of the IPsToScan element, so
        /// the element's body and its two attributes travel in one object.
        /// </summary>
        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ProcessID
        {
            get
            {
                return this.processIDField;
            }
            set
            {
                this.processIDField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LogonType
        {
            get
            {
                return this.logonTypeField;
            }
            set
            {
                this.logonTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}
