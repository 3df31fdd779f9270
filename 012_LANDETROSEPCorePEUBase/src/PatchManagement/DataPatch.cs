/*
 * Maps XML scan results, where host alerts are grouped by severity and category, onto serializable
 * classes, and flattens those categories into one tagged list. XmlSerializer fills
 * DataScanHostAlertsSeverity, which holds a list of Alerts for each of eighteen categories, a list
 * of backdoor strings and a level attribute. Reading AllAlerts copies every alert of each non-null
 * category into an EFAlerts and stamps it with a category label. It builds that list once and then
 * returns the same cached list. Alerts and EFAlerts also carry DataContract attributes, so their
 * DataMember properties can go through DataContractSerializer as well as XmlSerializer.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    /// <summary>
    /// AnonymousType marks this as an anonymous XML type, so XmlSerializer does not emit it as a
    /// named schema type.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]

    public class DataScanHostAlertsSeverity
    {
        /// <summary>
        /// Holds plain strings rather than Alerts, so AllAlerts never includes backdoors.
        /// </summary>
        private System.Collections.Generic.List<string> backdoorsField;

        /// <summary>
        /// This and the seventeen fields below stay null until a setter or the deserializer assigns
        /// a list, and AllAlerts skips any list that is still null.
        /// </summary>
        private System.Collections.Generic.List<Alerts> registry_AlertsField;

        private System.Collections.Generic.List<Alerts> unauthorizedApps_AlertsField;

        private System.Collections.Generic.List<Alerts> firewall_AlertsField;

        private System.Collections.Generic.List<Alerts> malwareProtection_AlertsField;

        private System.Collections.Generic.List<Alerts> software_AlertsField;

        private System.Collections.Generic.List<Alerts> web_AlertsField;

        private System.Collections.Generic.List<Alerts> securityProducts_AlertsField;

        private System.Collections.Generic.List<Alerts> wMINet_AlertsField;

        private System.Collections.Generic.List<Alerts> wMIUSB_AlertsField;

        private System.Collections.Generic.List<Alerts> services_AlertsField;

        private System.Collections.Generic.List<Alerts> hardware_AlertsField;

        private System.Collections.Generic.List<Alerts> fTP_AlertsField;

        private System.Collections.Generic.List<Alerts> miscellaneous_AlertsField;

        private System.Collections.Generic.List<Alerts> mail_AlertsField;

        private System.Collections.Generic.List<Alerts> rPC_AlertsField;

        private System.Collections.Generic.List<Alerts> rootkit_AlertsField;

        private System.Collections.Generic.List<Alerts> dNS_AlertsField;

        private System.Collections.Generic.List<Alerts> dBProcessor_AlertsField;

        /// <summary>
        /// Cache for AllAlerts: null until the first read, then kept for the life of the object,
        /// because no setter clears it.
        /// </summary>
        private List<EFAlerts> allAlerts;

        /// <summary>
        /// Backs the level XML attribute, which is stored as text exactly as read.
        /// </summary>
        private string levelField;

        /// <summary>
        /// convert all types alert to EFAlerts
        /// </summary>
        private static EFAlerts ConvertAlerts(Alerts alerts)
        {
            // Serves as the Converter delegate for List.ConvertAll, giving one new EFAlerts per
            // source alert. The EFAlerts constructor reads alerts.name first, so a null element in
            // a category list throws NullReferenceException here.
            return new EFAlerts(alerts);
        }

        /// <summary>
        /// Get All Alerts
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<EFAlerts> AllAlerts
        {
            // Appends the categories in a fixed order, Registry first and DBProcessor last, with
            // each alert tagged by a label that does not always match the property name. For
            // example, two Registry alerts, a null Firewall list and one DNS alert give three
            // entries: two typed "Registry", then one typed "DNS".
            get
            {
                // Any later change to the category lists is not reflected once the cache is
                // filled. A caller who needs a fresh view must use a new object.
                if (allAlerts != null)
                {
                    return allAlerts;
                }
                // When every category list is null, this empty list becomes the cached result.
                allAlerts = new List<EFAlerts>();
                if (Registry_Alerts != null)
                {
                    // Union drops items that are equal, but neither EFAlerts nor Alerts overrides
                    // Equals. Every element here is a new object from ConvertAll, so in practice
                    // nothing is dropped and the step acts as an append that keeps source order.
                    allAlerts = allAlerts.Union(
                        Registry_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            // The label is set inside the deferred Select, which runs when ToList
                            // enumerates the sequence. Only the new EFAlerts copies change, never
                            // the source Alerts.
                            item.Type = "Registry";
                            return item;
                        })).ToList();
                }
                if (UnauthorizedApps_Alerts != null)
                {
                    // The label is "Unauthorized", which is shorter than the
                    // UnauthorizedApps_Alerts property name. Code that filters on Type must use
                    // these literal strings.
                    allAlerts = allAlerts.Union(
                        UnauthorizedApps_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Unauthorized";
                            return item;
                        })).ToList();
                }
                if (Firewall_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Firewall_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Firewall";
                            return item;
                        })).ToList();
                }
                if (MalwareProtection_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        MalwareProtection_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            // The label "Malware" drops the "Protection" part of the property
                            // name.
                            item.Type = "Malware";
                            return item;
                        })).ToList();
                }
                if (Software_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Software_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Software";
                            return item;
                        })).ToList();
                }
                if (Web_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Web_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Web";
                            return item;
                        })).ToList();
                }
                if (SecurityProducts_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        SecurityProducts_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            // The label is singular, "SecurityProduct", although the property is
                            // SecurityProducts_Alerts.
                            item.Type = "SecurityProduct";
                            return item;
                        })).ToList();
                }
                if (WMINet_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        WMINet_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            // WMINet alerts are labelled "Network", not "WMINet".
                            item.Type = "Network";
                            return item;
                        })).ToList();
                }
                if (WMIUSB_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        WMIUSB_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            // WMIUSB alerts are labelled "USB".
                            item.Type = "USB";
                            return item;
                        })).ToList();
                }
                if (Services_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Services_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Services";
                            return item;
                        })).ToList();
                }
                if (Hardware_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Hardware_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Hardware";
                            return item;
                        })).ToList();
                }
                if (FTP_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        FTP_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "FTP";
                            return item;
                        })).ToList();
                }
                if (Miscellaneous_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Miscellaneous_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Miscellaneous";
                            return item;
                        })).ToList();
                }
                if (Mail_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Mail_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Mail";
                            return item;
                        })).ToList();
                }
                if (RPC_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        RPC_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "RPC";
                            return item;
                        })).ToList();
                }
                if (Rootkit_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        Rootkit_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "Rootkit";
                            return item;
                        })).ToList();
                }
                if (DNS_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        DNS_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "DNS";
                            return item;
                        })).ToList();
                }
                // DBProcessor alerts come last, so they end up at the tail of the combined list.
                if (DBProcessor_Alerts != null)
                {
                    allAlerts = allAlerts.Union(
                        DBProcessor_Alerts.ConvertAll<EFAlerts>(ConvertAlerts).Select(item =>
                        {
                            item.Type = "DBProcessor";
                            return item;
                        })).ToList();
                }
                // Returns the cached instance itself, not a copy, so a caller who adds or removes
                // items changes what every later read returns.
                return allAlerts;
            }
        }
        /// <summary>
        /// Serialized as a backdoors element that wraps one backdoor child per string. IsNullable =
        /// false means null entries are not written with xsi:nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("backdoor", IsNullable = false)]
        public System.Collections.Generic.List<string> backdoors
        {
            get
            {
                return this.backdoorsField;
            }
            set
            {
                this.backdoorsField = value;
            }
        }

        /// <summary>
        /// Each category list serializes as an element named after the property, such as
        /// Registry_Alerts, which wraps one alert child per item. All eighteen category lists share
        /// this alert item name.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Registry_Alerts
        {
            get
            {
                return this.registry_AlertsField;
            }
            set
            {
                // Assigning a new list here does not reset the AllAlerts cache.
                this.registry_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> UnauthorizedApps_Alerts
        {
            get
            {
                return this.unauthorizedApps_AlertsField;
            }
            set
            {
                this.unauthorizedApps_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Firewall_Alerts
        {
            get
            {
                return this.firewall_AlertsField;
            }
            set
            {
                this.firewall_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> MalwareProtection_Alerts
        {
            get
            {
                return this.malwareProtection_AlertsField;
            }
            set
            {
                this.malwareProtection_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Software_Alerts
        {
            get
            {
                return this.software_AlertsField;
            }
            set
            {
                this.software_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Web_Alerts
        {
            get
            {
                return this.web_AlertsField;
            }
            set
            {
                this.web_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> SecurityProducts_Alerts
        {
            get
            {
                return this.securityProducts_AlertsField;
            }
            set
            {
                this.securityProducts_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> WMINet_Alerts
        {
            get
            {
                return this.wMINet_AlertsField;
            }
            set
            {
                this.wMINet_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> WMIUSB_Alerts
        {
            get
            {
                return this.wMIUSB_AlertsField;
            }
            set
            {
                this.wMIUSB_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Services_Alerts
        {
            get
            {
                return this.services_AlertsField;
            }
            set
            {
                this.services_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Hardware_Alerts
        {
            get
            {
                return this.hardware_AlertsField;
            }
            set
            {
                this.hardware_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> FTP_Alerts
        {
            get
            {
                return this.fTP_AlertsField;
            }
            set
            {
                this.fTP_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Miscellaneous_Alerts
        {
            get
            {
                return this.miscellaneous_AlertsField;
            }
            set
            {
                this.miscellaneous_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Mail_Alerts
        {
            get
            {
                return this.mail_AlertsField;
            }
            set
            {
                this.mail_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> RPC_Alerts
        {
            get
            {
                return this.rPC_AlertsField;
            }
            set
            {
                this.rPC_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> Rootkit_Alerts
        {
            get
            {
                return this.rootkit_AlertsField;
            }
            set
            {
                this.rootkit_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> DNS_Alerts
        {
            get
            {
                return this.dNS_AlertsField;
            }
            set
            {
                this.dNS_AlertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<Alerts> DBProcessor_Alerts
        {
            get
            {
                return this.dBProcessor_AlertsField;
            }
            set
            {
                this.dBProcessor_AlertsField = value;
            }
        }

        /// <summary>
        /// Written as an attribute on the enclosing element rather than as a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string level
        {
            get
            {
                return this.levelField;
            }
            set
            {
                this.levelField = value;
            }
        }
    }

    /// <summary>
    /// DataContract makes DataContractSerializer include only DataMember members. Type is the only
    /// one added here, beside those inherited from Alerts.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class EFAlerts : Alerts
    {
        /// <summary>
        /// Copies all sixteen Alerts properties one by one. A property added to Alerts must also be
        /// added here, or it will be missing from every AllAlerts entry. This is the only
        /// constructor, so an EFAlerts is always built from an existing Alerts.
        /// </summary>
        public EFAlerts(Alerts alerts)
        {
            this.name = alerts.name;

            this.descr = alerts.descr;

            this.bugtraq = alerts.bugtraq;
            // details is a List reference, so the copy and the source share the same detail list,
            // and changes made through one are seen through the other.
            this.details = alerts.details;

            this.Product = alerts.Product;

            this.OVAL_ID = alerts.OVAL_ID;
            this.CVE_ID = alerts.CVE_ID;

            this.MS_Security_BID = alerts.MS_Security_BID;

            this.TopSansYear = alerts.TopSansYear;

            this.TopSansChapter = alerts.TopSansChapter;

            this.Security_Focus_BID = alerts.Security_Focus_BID;

            this.Timestamp = alerts.Timestamp;

            this.Error = alerts.Error;

            this.Status = alerts.Status;

            // StatusSpecified is copied along with Status so the copy keeps the knowledge of
            // whether Status was actually present.
            this.StatusSpecified = alerts.StatusSpecified;
            this.url = alerts.url;
        }

        /// <summary>
        /// Holds the category label set by AllAlerts. It stays null for an EFAlerts built directly
        /// through the constructor.
        /// </summary>
        [DataMember]
        public string Type {get;set;}
    }

    /// <summary>
    /// Without DataMember, a property of this DataContract class would be skipped by
    /// DataContractSerializer. XmlSerializer ignores these attributes and serializes every public
    /// read-write property that is not XmlIgnore.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    [XmlTypeAttribute(AnonymousType = true)]
    public class Alerts
    {

        private string nameField;

        private string descrField;

        private string bugtraqField;

        /// <summary>
        /// The details list is the one field that is a reference to a collection. All other fields
        /// are strings or value types.
        /// </summary>
        private List<DataScanHostAlertsSeverityAlertDetail> detailsField;

        private string productField;

        private string oVAL_IDField;

        private string cVE_IDField;

        private string mS_Security_BIDField;

        private string topSansYearField;

        private string topSansChapterField;

        private string security_Focus_BIDField;

        private string timestampField;

        private string errorField;

        /// <summary>
        /// Defaults to 0 when the XML has no Status element. Only statusFieldSpecified tells an
        /// absent value apart from a real 0.
        /// </summary>
        private int statusField;

        private bool statusFieldSpecified;

        private string urlField;

        [DataMember]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [DataMember]
        public string descr
        {
            get
            {
                return this.descrField;
            }
            set
            {
                this.descrField = value;
            }
        }

        [DataMember]
        public string bugtraq
        {
            get
            {
                return this.bugtraqField;
            }
            set
            {
                this.bugtraqField = value;
            }
        }

        /// <summary>
        /// Serialized as a details element that wraps detail children, one per
        /// DataScanHostAlertsSeverityAlertDetail.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("detail", IsNullable = false)]
        [DataMember]
        public List<DataScanHostAlertsSeverityAlertDetail> details
        {
            get
            {
                return this.detailsField;
            }
            set
            {
                this.detailsField = value;
            }
        }

        [DataMember]
        public string Product
        {
            get
            {
                return this.productField;
            }
            set
            {
                this.productField = value;
            }
        }

        [DataMember]
        public string OVAL_ID
        {
            get
            {
                return this.oVAL_IDField;
            }
            set
            {
                this.oVAL_IDField = value;
            }
        }

        [DataMember]
        public string CVE_ID
        {
            get
            {
                return this.cVE_IDField;
            }
            set
            {
                this.cVE_IDField = value;
            }
        }

        [DataMember]
        public string MS_Security_BID
        {
            get
            {
                return this.mS_Security_BIDField;
            }
            set
            {
                this.mS_Security_BIDField = value;
            }
        }

        [DataMember]
        public string TopSansYear
        {
            get
            {
                return this.topSansYearField;
            }
            set
            {
                this.topSansYearField = value;
            }
        }

        [DataMember]
        public string TopSansChapter
        {
            get
            {
                return this.topSansChapterField;
            }
            set
            {
                this.topSansChapterField = value;
            }
        }

        [DataMember]
        public string Security_Focus_BID
        {
            get
            {
                return this.security_Focus_BIDField;
            }
            set
            {
                this.security_Focus_BIDField = value;
            }
        }

        [DataMember]
        public string Timestamp
        {
            get
            {
                return this.timestampField;
            }
            set
            {
                this.timestampField = value;
            }
        }

        [DataMember]
        public string Error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes Status only when StatusSpecified is true, and sets StatusSpecified
        /// to true when it reads a Status element.
        /// </summary>
        [DataMember]
        public int Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this flag out of the XML itself. XmlSerializer still uses it through the
        /// Specified naming convention, while DataContractSerializer transfers it as an ordinary
        /// member.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [DataMember]
        public bool StatusSpecified
        {
            get
            {
                return this.statusFieldSpecified;
            }
            set
            {
                this.statusFieldSpecified = value;
            }
        }

        /// <summary>
        /// Unlike DataScanHostAlertsAlert, this class carries a url and no CVSS_Score.
        /// </summary>
        [DataMember]
        public string url
        {
            get
            {
                return this.urlField;
            }
            set
            {
                this.urlField = value;
            }
        }
    }

    /// <summary>
    /// This and the following category classes add no members and inherit everything from Alerts.
    /// The category list properties above are typed List&lt;Alerts&gt;, so their items are Alerts
    /// instances, and category is recorded only through EFAlerts.Type.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    public class Registry : Alerts
    {
    }
    [XmlTypeAttribute(AnonymousType = true)]
    public class UnauthorizedApplication : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class Firewall : Alerts
    {
    }


    [XmlTypeAttribute(AnonymousType = true)]
    public class MalwareProtection : Alerts
    {
    }


    [XmlTypeAttribute(AnonymousType = true)]
    public class Software : Alerts
    {
    }


    [XmlTypeAttribute(AnonymousType = true)]
    public class Web : Alerts
    {
    }


    [XmlTypeAttribute(AnonymousType = true)]
    public class SecurityProducts : Alerts
    {
    }


    /// <summary>
    /// Adds nothing to Alerts, like the other category classes.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    public class BlackListedNetworkDevices : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class BlackListedUSBDevices : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class Services : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class Hardware : Alerts
    {
    }


    [XmlTypeAttribute(AnonymousType = true)]
    public class FTP : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class Miscellaneous : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class Mail : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class RPC : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class Rootkit : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class DNS : Alerts
    {
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class DBProcessor : Alerts
    {
    }

    /// <summary>
    /// One detail row of an alert, with all three values stored as attributes of a detail element.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostAlertsSeverityAlertDetail
    {

        private string lineField;

        /// <summary>
        /// Defaults to 0 when the flags attribute is absent. There is no Specified flag, so a
        /// missing attribute and an explicit 0 look the same.
        /// </summary>
        private int flagsField;

        private string parentField;

        /// <summary>
        /// As an XmlAttribute, line is read from the detail element's attribute, not from its text
        /// content.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string line
        {
            get
            {
                return this.lineField;
            }
            set
            {
                this.lineField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int flags
        {
            get
            {
                return this.flagsField;
            }
            set
            {
                this.flagsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string parent
        {
            get
            {
                return this.parentField;
            }
            set
            {
                this.parentField = value;
            }
        }
    }

    /// <summary>
    /// A separate alert shape with no inheritance link to Alerts, so it cannot be passed to the
    /// EFAlerts constructor. It has no DataContract attributes, so only XmlSerializer rules apply
    /// to it.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostAlertsAlert
    {

        private string nameField;

        private string descrField;

        private string bugtraqField;

        /// <summary>
        /// Here details is a single string, whereas Alerts keeps a list of detail objects.
        /// </summary>
        private string detailsField;

        private string productField;

        private string oVAL_IDField;

        private string cVE_IDField;

        /// <summary>
        /// Stored as text. No code here parses it into a number.
        /// </summary>
        private string cVSS_ScoreField;

        private string mS_Security_BIDField;

        private string topSansYearField;

        private string topSansChapterField;

        private string security_Focus_BIDField;

        private string timestampField;

        private string errorField;

        private int statusField;

        private bool statusFieldSpecified;

        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string descr
        {
            get
            {
                return this.descrField;
            }
            set
            {
                this.descrField = value;
            }
        }

        public string bugtraq
        {
            get
            {
                return this.bugtraqField;
            }
            set
            {
                this.bugtraqField = value;
            }
        }

        public string details
        {
            get
            {
                return this.detailsField;
            }
            set
            {
                this.detailsField = value;
            }
        }

        public string Product
        {
            get
            {
                return this.productField;
            }
            set
            {
                this.productField = value;
            }
        }

        public string OVAL_ID
        {
            get
            {
                return this.oVAL_IDField;
            }
            set
            {
                this.oVAL_IDField = value;
            }
        }

        public string CVE_ID
        {
            get
            {
                return this.cVE_IDField;
            }
            set
            {
                this.cVE_IDField = value;
            }
        }

        public string CVSS_Score
        {
            get
            {
                return this.cVSS_ScoreField;
            }
            set
            {
                this.cVSS_ScoreField = value;
            }
        }

        public string MS_Security_BID
        {
            get
            {
                return this.mS_Security_BIDField;
            }
            set
            {
                this.mS_Security_BIDField = value;
            }
        }

        public string TopSansYear
        {
            get
            {
                return this.topSansYearField;
            }
            set
            {
                this.topSansYearField = value;
            }
        }

        public string TopSansChapter
        {
            get
            {
                return this.topSansChapterField;
            }
            set
            {
                this.topSansChapterField = value;
            }
        }

        public string Security_Focus_BID
        {
            get
            {
                return this.security_Focus_BIDField;
            }
            set
            {
                this.security_Focus_BIDField = value;
            }
        }


        public string Timestamp
        {
            get
            {
                return this.timestampField;
            }
            set
            {
                this.timestampField = value;
            }
        }

        public string Error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }

        public int Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        /// <summary>
        /// Follows the same Specified convention as Alerts.StatusSpecified: it decides whether
        /// Status is written and records whether Status was read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified
        {
            get
            {
                return this.statusFieldSpecified;
            }
            set
            {
                this.statusFieldSpecified = value;
            }
        }
    }

    /// <summary>
    /// Wraps the list of installed applications for a scanned host.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostApps_installed
    {

        private List<DataScanHostApps_installedApp> appField;

        /// <summary>
        /// XmlElement rather than XmlArray means app elements sit directly inside this element,
        /// with no extra wrapper. A null list writes no app elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("app")]
        public List<DataScanHostApps_installedApp> app
        {
            get
            {
                return this.appField;
            }
            set
            {
                this.appField = value;
            }
        }
    }
}
