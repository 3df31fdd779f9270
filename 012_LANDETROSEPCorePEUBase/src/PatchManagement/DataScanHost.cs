/*
 * Holds one scanned host's record as read from or written to XML by XmlSerializer, along with the
 * nested types for its computer, groups, system, deployment, display adapter and error entries.
 * Most members are plain field-backed properties that the serializer fills, so each property name
 * or attribute decides an element or attribute name in the XML. A few members are derived and
 * marked XmlIgnore. StartTimeParsed and EndTimeParsed turn the raw time strings into DateTime
 * using one process-wide list of formats read once from configuration. AllWMINetDevices flattens
 * the four device lists under transports into one list of WMINetDevicesEF, tags each with a device
 * type code, and caches the result on first read.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;

namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    /// <summary>
    /// AnonymousType marks the type as anonymous, so a generated schema nests it inside the element
    /// that uses it instead of naming it. With no XmlElement attributes, each public read/write
    /// property is written as a child element named exactly as the property, case included.
    /// Renaming a property such as hostname or ComputerSystem therefore changes the XML it reads
    /// and writes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHost
    {       
        /// <summary>
        /// Backing fields for the serialized properties. They are private, so XmlSerializer reaches
        /// them only through the properties.
        /// </summary>
        private DataScanHostServices servicesField;
        private List<DataScanHostCategoriesOfResultsCategoryOfResults> categoriesOfResultsField;
        private string dnsNameField;
        private DataScanHostComputerSystem computerSystemField;
        private string computerUniqueIDField;
        private List<DataScanHostComputerGroupsComputerGroup> computerGroupsField;
        /// <summary>
        /// Raw scan end text as it appears in the XML. It is kept as a string so text in any format
        /// survives a round trip, and EndTimeParsed reads it on demand.
        /// </summary>
        private string endTimeField;
        /// <summary>
        /// Cache for EndTimeParsed. default(DateTime) doubles as "not parsed yet", so a failed
        /// parse leaves it at default and the next read tries again.
        /// </summary>
        private DateTime endTimeParsed;
        private string hardwareField;
        /// <summary>
        /// Integer elements such as this one must hold integer text, or XmlSerializer fails while
        /// reading. An absent element leaves 0, so 0 cannot be told apart from a missing value.
        /// </summary>
        private int timezoneOffsetField;
        private string lanManField;
        private List<DataScanHostHardwareDevicesHardwareDevice> hardwareDevicesField;
        private DataScanHostMotherboard motherboardField;
        private DataScanHostMemory memoryField;
        private DataScanHostComputer computerField;
        /// <summary>
        /// long rather than int, so scan IDs above Int32.MaxValue still deserialize.
        /// </summary>
        private long scanIDField;
        private string hostnameField;
        private string ipField;
        private int ttlField;
        private int real_ttlField;
        private string usageField;
        private string domainField;
        private string languageField;
        /// <summary>
        /// These flags are ints, not bools, so the XML must carry numbers such as 0 or 1. Text like
        /// "true" would make deserialization fail.
        /// </summary>
        private int iswindowsField;
        private int respondedToPingField;
        private int timestampField;
        private string osField;
        private string servpackField;
        /// <summary>
        /// Raw scan start text, paired with startTimeParsed in the same way that endTimeField pairs
        /// with endTimeParsed.
        /// </summary>
        private string startTimeField;
        private DateTime startTimeParsed;
        private List<DataScanHostTablesTable> tablesField;
        private List<DataScanHostNamesName> namesField;
        private List<DataScanHostSharesShare> sharesField;
        private List<DataScanHostGroupsGroup> groupsField;
        private List<DataScanHostUsersUser> usersField;
        private List<DataScanHostDrivesDrive> drivesField;
        private List<DataScanHostSessionsSession> sessionsField;
        private DataScanHostTransports transportsField;
        private DataScanHostUsb usbField;
        private List<DataScanHostProcessesProcess> processesField;
        private DataScanHostTod todField;
        private DataScanHostPolicy policyField;
        private List<DataScanHostRegistryReg> registryField;
        /// <summary>
        /// Installed products appear under the hotfixes element, with one "product" child per
        /// entry.
        /// </summary>
        private List<ProductsInstalled> hotfixesField;
        private DataScanHostSec_audit_events sec_audit_eventsField;
        private List<DataScanHostPortsPort> portsField;
        private List<DataScanHostUdp_portsPort> udp_portsField;
        private AlertsIds alertsField;
        private List<DataScanHostUsers_logged_onUser> users_logged_onField;
        private List<DataScanHostApps_installedApp> apps_installedField;
        private List<DataScanHostDisplayAdaptersDisplayAdapter> displayAdaptersField;
        private List<DataScanHostProcessorsProcessor> processorsField;
        private string pdcField;
        private string bdcField;
        private string maskField;
        private int regField;
        private int informationField;
        private string wwwField;
        private string wwwkindField;
        private string smbhostnameField;
        private string usernameField;
        private int sNMPField;
        private string sMBField;
        private string nMBField;
        private string mac_vendorField;
        private string macField;
        private string kernelField;
        private string vulnerabilityLevelField;
        private string virtualizationTechnologyField;
        private string organizationalUnitField;
        private int isVirtualMachineField;
        private string oSSerialNumberField;
        private int scanDurationField;
        private string wMIField;
        private string scanEndedField;
        private List<DataScanHostStorageDevicesStorageDevice> storageDevicesField;
        private DataScanHostRegrun regrunField;
        private List<DataScanHostDomainsDomain> domainsField;
        private List<DataScanHostSnmp_systemSnmpentry> snmp_systemField;
        private DataScanHostMobileDevice mobileDeviceField;
        private List<DataScanHostErrorsError> errorsField;
        /// <summary>
        /// Deployment result for the host. It stays null when the XML has no Deployment element.
        /// </summary>
        private DataScanHostDeployment deploymentField;

        /// <summary>
        /// Lazily built cache for AllWMINetDevices. It is null until the first read and is never
        /// cleared afterwards.
        /// </summary>
        private List<WMINetDevicesEF> allWMINetDevices;

        /// <summary>
        /// XmlIgnore keeps the derived list out of the XML. It exists only for callers that want
        /// every transport device in one list.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public List<WMINetDevicesEF> AllWMINetDevices
        {
            // Builds the list only on the first read. Later reads return the same list object, so
            // changes a caller makes to it are visible to every later caller.
            get
            {
                // Once the cache is set, it is returned even if transports or its device lists
                // were replaced since then. An empty list also counts as set, so a host read
                // before transports was filled keeps an empty result.
                if (allWMINetDevices != null)
                {
                    return allWMINetDevices;
                }
                else
                {
                    // Each of the four blocks below skips itself when transports or its list is
                    // null. It converts each device with ConvertDevices, tags the type code, and
                    // merges the result with Union. Union keeps first-seen order and drops items
                    // that WMINetDevicesEF's default equality treats as equal. Each conversion
                    // creates a new object, so the order is wireless, virtual, wired, then
                    // software enumerated.
                    allWMINetDevices = new List<WMINetDevicesEF>();

                    //transports phisical
                    if (this.transports != null && this.transports.device_phisical_wireless != null)
                        allWMINetDevices =
                            allWMINetDevices.Union(
                                this.transports.device_phisical_wireless.ConvertAll<WMINetDevicesEF>(ConvertDevices)
                                    .Select(
                                        item =>
                                        {
                                            // Wireless physical devices get type code 4. The
                                            // lambda sets the code on the fresh copies made by
                                            // ConvertAll, and ToList runs the deferred Select
                                            // before the next block starts.
                                            item.DeviceType = 4;
                                            // Returning the same item keeps the mutated object in
                                            // the list.
                                            return item;
                                        })).ToList();


                    //transports Virtual
                    if (this.transports != null && this.transports.device_virtual != null)
                        allWMINetDevices =
                            allWMINetDevices.Union(
                                this.transports.device_virtual.ConvertAll<WMINetDevicesEF>(ConvertDevices)
                                    .Select(
                                        item =>
                                        {
                                            // Virtual devices get type code 2. For example, two
                                            // wireless devices and one virtual device give three
                                            // entries with codes 4, 4 and 2, unless equality
                                            // merges any of them.
                                            item.DeviceType = 2;
                                            return item;
                                        })).ToList();

                    //transports network
                    if (this.transports != null && this.transports.device_phisical_wired != null)
                        allWMINetDevices =
                            allWMINetDevices.Union(
                                this.transports.device_phisical_wired.ConvertAll<WMINetDevicesEF>(ConvertDevices)
                                    .Select(
                                        item =>
                                        {
                                            // Wired physical devices get type code 1, even though
                                            // their block runs third.
                                            item.DeviceType = 1;
                                            return item;
                                        })).ToList();

                    //transports other
                    if (this.transports != null && this.transports.device_software_enumerated != null)
                        allWMINetDevices =
                            allWMINetDevices.Union(
                                this.transports.device_software_enumerated.ConvertAll<WMINetDevicesEF>(ConvertDevices)
                                    .Select(
                                        item =>
                                        {
                                            // Software-enumerated devices get type code 3.
                                            item.DeviceType = 3;
                                            return item;
                                        })).ToList();

                    // Returns the merged list and leaves it in the cache field, so this work runs
                    // once per instance.
                    return allWMINetDevices;
                }
            }
        }

        /// <summary>
        /// One format list is shared by every instance for the whole process. The Lazy factory
        /// reads configuration only on the first parse, so later changes to the DateTimeFormats
        /// setting are not seen. Lazy's default thread mode runs the factory once even under
        /// concurrent first reads. If the factory throws, Lazy caches that exception and rethrows
        /// it on each later read.
        /// </summary>
        protected static Lazy<List<string>> dateTimeFormats = new Lazy<List<string>>(GetDateTimeFormats);

        /// <summary>
        /// Builds the ordered list of exact formats passed to TryParseExact by StartTimeParsed and
        /// EndTimeParsed.
        /// </summary>
        protected static List<string> GetDateTimeFormats()
        {
            List<string> formats = new List<string>();

            // The appSettings key "DateTimeFormats" holds one or more format strings separated by
            // semicolons.
            string appsettingsDateTimeFormat = ConfigurationManager.AppSettings["DateTimeFormats"];
            // A missing key gives null and an empty value gives an empty string. Both fall back to
            // the single built-in format.
            if (string.IsNullOrEmpty(appsettingsDateTimeFormat))
            {
                // Built-in format: two-digit month, day, four-digit year, then a 12-hour time with
                // an AM/PM designator. Because "hh" accepts only 01 to 12, a 24-hour value such as
                // 14 does not match it.
                formats.Add("MM/dd/yyyy hh:mm:ss tt");
            }
            else
            {
                // Split keeps every piece exactly as written, with no trimming. A space after a
                // semicolon therefore becomes part of the next format, and the parsed text must
                // contain it too.
                var dateTimeFormats = appsettingsDateTimeFormat.Split(';');
                // Copies the formats in their configured order. TryParseExact tries them in turn
                // and the first match wins, so in "A;B" format A takes precedence wherever both
                // fit.
                for (var index = 0; index < dateTimeFormats.Length; index++)
                {
                    formats.Add(dateTimeFormats[index]);
                }
            }

            // The list is never empty, because the fallback adds one entry and Split always yields
            // at least one piece.
            return formats;
        }        

        /// <summary>
        /// Element name "services", in lower case, following the casing of the property.
        /// </summary>
        public DataScanHostServices services
        {
            get
            {
                return this.servicesField;
            }
            set
            {
                this.servicesField = value;
            }
        }

        public DataScanHostComputerSystem ComputerSystem
        {
            get
            {
                return this.computerSystemField;
            }
            set
            {
                this.computerSystemField = value;
            }
        }

        /// <summary>
        /// XmlArrayItem makes the list a wrapper element named after the property, with one child
        /// element per item using the given name. IsNullable = false means null items are not
        /// written as xsi:nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("CategoryOfResults", IsNullable = false)]
        public List<DataScanHostCategoriesOfResultsCategoryOfResults> CategoriesOfResults
        {
            get
            {
                return this.categoriesOfResultsField;
            }
            set
            {
                this.categoriesOfResultsField = value;
            }
        }

        public string ComputerUniqueID
        {
            get
            {
                return this.computerUniqueIDField;
            }
            set
            {
                this.computerUniqueIDField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("ComputerGroup", IsNullable = false)]
        public List<DataScanHostComputerGroupsComputerGroup> ComputerGroups
        {
            get
            {
                return this.computerGroupsField;
            }
            set
            {
                this.computerGroupsField = value;
            }
        }
       
        /// <summary>
        /// Host-level DNS name. DataScanHostComputer carries its own DnsName, and this code does
        /// not keep the two in sync.
        /// </summary>
        public string DnsName
        {
            get
            {
                return this.dnsNameField;
            }
            set
            {
                this.dnsNameField = value;
            }
        }

        /// <summary>
        /// Setting new text after EndTimeParsed has already parsed does not refresh the cached
        /// DateTime. Set EndTimeParsed to default to force a re-parse.
        /// </summary>
        public string EndTime
        {
            get
            {
                return this.endTimeField;
            }
            set
            {
                this.endTimeField = value;
            }
        }

        /// <summary>
        /// Ignored by the serializer, so only EndTime's raw text is stored in the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime EndTimeParsed
        {
            get
            {
                // Parses only while the cache holds default. If the text is null or matches no
                // format, TryParseExact leaves default in the field, so every later read parses
                // again. DateTimeStyles.None allows no leading or trailing whitespace and returns
                // a value whose Kind is Unspecified.
                if (endTimeParsed == default(DateTime))
                {
                    // The invariant culture supplies the AM/PM designators and separators, so the
                    // same text parses on every machine. The return value is ignored, so failure
                    // shows up only as the default DateTime.
                    DateTime.TryParseExact(this.endTimeField,
                    dateTimeFormats.Value.ToArray(),
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out endTimeParsed);
                }                

                // Returns DateTime.MinValue, which is default, when parsing fails, so callers
                // should treat that value as "unknown".
                return endTimeParsed;
            }
            // Storing a value other than default overrides the string until the object is
            // replaced. Storing default makes the next read parse EndTime again.
            set
            {
                endTimeParsed = value;
            }
        }

        public string Hardware
        {
            get
            {
                return this.hardwareField;
            }
            set
            {
                this.hardwareField = value;
            }
        }

        /// <summary>
        /// Kept as an int, so the XML must give a whole number.
        /// </summary>
        public int TimezoneOffset
        {
            get
            {
                return this.timezoneOffsetField;
            }
            set
            {
                this.timezoneOffsetField = value;
            }
        }

        public string LanMan
        {
            get
            {
                return this.lanManField;
            }
            set
            {
                this.lanManField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("HardwareDevice", IsNullable = false)]
        public List<DataScanHostHardwareDevicesHardwareDevice> HardwareDevices
        {
            get
            {
                return this.hardwareDevicesField;
            }
            set
            {
                this.hardwareDevicesField = value;
            }
        }

        public DataScanHostMotherboard Motherboard
        {
            get
            {
                return this.motherboardField;
            }
            set
            {
                this.motherboardField = value;
            }
        }

        public DataScanHostMemory Memory
        {
            get
            {
                return this.memoryField;
            }
            set
            {
                this.memoryField = value;
            }
        }

        public DataScanHostComputer Computer
        {
            get
            {
                return this.computerField;
            }
            set
            {
                this.computerField = value;
            }
        }

        /// <summary>
        /// Element "ScanID"; for example, text 5000000000 fits here where an int would overflow
        /// during deserialization.
        /// </summary>
        public long ScanID
        {
            get
            {
                return this.scanIDField;
            }
            set
            {
                this.scanIDField = value;
            }
        }

        /// <summary>
        /// Lower-case property names such as hostname and ip map to lower-case element names. XML
        /// is case-sensitive, so "Hostname" would not fill this property.
        /// </summary>
        public string hostname
        {
            get
            {
                return this.hostnameField;
            }
            set
            {
                this.hostnameField = value;
            }
        }

        public string ip
        {
            get
            {
                return this.ipField;
            }
            set
            {
                this.ipField = value;
            }
        }

        /// <summary>
        /// ttl and real_ttl are separate int elements, each defaulting to 0 when absent.
        /// </summary>
        public int ttl
        {
            get
            {
                return this.ttlField;
            }
            set
            {
                this.ttlField = value;
            }
        }

        public int real_ttl
        {
            get
            {
                return this.real_ttlField;
            }
            set
            {
                this.real_ttlField = value;
            }
        }

        public string usage
        {
            get
            {
                return this.usageField;
            }
            set
            {
                this.usageField = value;
            }
        }

        public string domain
        {
            get
            {
                return this.domainField;
            }
            set
            {
                this.domainField = value;
            }
        }

        public string language
        {
            get
            {
                return this.languageField;
            }
            set
            {
                this.languageField = value;
            }
        }

        public int iswindows
        {
            get
            {
                return this.iswindowsField;
            }
            set
            {
                this.iswindowsField = value;
            }
        }

        public int respondedToPing
        {
            get
            {
                return this.respondedToPingField;
            }
            set
            {
                this.respondedToPingField = value;
            }
        }

        /// <summary>
        /// An int element here, while the nested DataScanHostComputer keeps its Timestamp as a
        /// string. The XML text must therefore be numeric only at this level.
        /// </summary>
        public int timestamp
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

        public string os
        {
            get
            {
                return this.osField;
            }
            set
            {
                this.osField = value;
            }
        }

        public string servpack
        {
            get
            {
                return this.servpackField;
            }
            set
            {
                this.servpackField = value;
            }
        }

        /// <summary>
        /// Raw scan start text. Like EndTime, it is not re-parsed after StartTimeParsed has already
        /// cached a value.
        /// </summary>
        public string StartTime
        {
            get
            {
                return this.startTimeField;
            }
            set
            {
                this.startTimeField = value;
            }
        }

        /// <summary>
        /// Ignored by the serializer; it follows the same cache-and-retry rules as EndTimeParsed,
        /// using its own field.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime StartTimeParsed
        {
            get
            {
                // A default cache means either the first read or an earlier failed parse, so a
                // string that never parses is parsed again on each read.
                if (startTimeParsed == default(DateTime))
                {
                    // Parsing uses the invariant culture, as EndTimeParsed does. The result of
                    // TryParseExact is not checked.
                    DateTime.TryParseExact(this.startTimeField,
                    dateTimeFormats.Value.ToArray(),
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out startTimeParsed);
                }

                // DateTime.MinValue here means the start text was missing or matched none of the
                // configured formats.
                return startTimeParsed;
            }
            // A value other than default set here replaces the parsed start time. Default
            // re-enables parsing from StartTime.
            set
            {
                startTimeParsed = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Table", IsNullable = false)]
        public List<DataScanHostTablesTable> Tables
        {
            get
            {
                return this.tablesField;
            }
            set
            {
                this.tablesField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("name", IsNullable = false)]
        public List<DataScanHostNamesName> names
        {
            get
            {
                return this.namesField;
            }
            set
            {
                this.namesField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("share", IsNullable = false)]
        public List<DataScanHostSharesShare> shares
        {
            get
            {
                return this.sharesField;
            }
            set
            {
                this.sharesField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("group", IsNullable = false)]
        public List<DataScanHostGroupsGroup> groups
        {
            get
            {
                return this.groupsField;
            }
            set
            {
                this.groupsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("user", IsNullable = false)]
        public List<DataScanHostUsersUser> users
        {
            get
            {
                return this.usersField;
            }
            set
            {
                this.usersField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("drive", IsNullable = false)]
        public List<DataScanHostDrivesDrive> drives
        {
            get
            {
                return this.drivesField;
            }
            set
            {
                this.drivesField = value;
            }
        }

        /// <summary>
        /// Items use the name "sessions", the same as the wrapper, so the XML nests "sessions"
        /// elements inside a "sessions" element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("sessions", IsNullable = false)]
        public List<DataScanHostSessionsSession> sessions
        {
            get
            {
                return this.sessionsField;
            }
            set
            {
                this.sessionsField = value;
            }
        }

        /// <summary>
        /// Source of the four device lists read by AllWMINetDevices. Replacing it after
        /// AllWMINetDevices has been read does not change the cached list.
        /// </summary>
        public DataScanHostTransports transports
        {
            get
            {
                return this.transportsField;
            }
            set
            {
                this.transportsField = value;
            }
        }

        public DataScanHostUsb usb
        {
            get
            {
                return this.usbField;
            }
            set
            {
                this.usbField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("process", IsNullable = false)]
        public List<DataScanHostProcessesProcess> processes
        {
            get
            {
                return this.processesField;
            }
            set
            {
                this.processesField = value;
            }
        }

        public DataScanHostTod tod
        {
            get
            {
                return this.todField;
            }
            set
            {
                this.todField = value;
            }
        }

        public DataScanHostPolicy policy
        {
            get
            {
                return this.policyField;
            }
            set
            {
                this.policyField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("reg", IsNullable = false)]
        public List<DataScanHostRegistryReg> registry
        {
            get
            {
                return this.registryField;
            }
            set
            {
                this.registryField = value;
            }
        }

        /// <summary>
        /// Items are "product" elements of type ProductsInstalled inside the hotfixes wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("product", IsNullable = false)]
        public List<ProductsInstalled> hotfixes
        {
            get
            {
                return this.hotfixesField;
            }
            set
            {
                this.hotfixesField = value;
            }
        }

        public DataScanHostSec_audit_events sec_audit_events
        {
            get
            {
                return this.sec_audit_eventsField;
            }
            set
            {
                this.sec_audit_eventsField = value;
            }
        }

        /// <summary>
        /// TCP and UDP lists both name their items "port"; their wrapper elements, "ports" and
        /// "udp_ports", keep them apart.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("port", IsNullable = false)]
        public List<DataScanHostPortsPort> ports
        {
            get
            {
                return this.portsField;
            }
            set
            {
                this.portsField = value;
            }
        }

        /// <summary>
        /// Same item name as ports, but the items deserialize into DataScanHostUdp_portsPort rather
        /// than DataScanHostPortsPort.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("port", IsNullable = false)]
        public List<DataScanHostUdp_portsPort> udp_ports
        {
            get
            {
                return this.udp_portsField;
            }
            set
            {
                this.udp_portsField = value;
            }
        }

        /// <summary>
        /// Has no XmlArrayItem, so the serializer treats alerts as one element of type AlertsIds
        /// rather than as a list.
        /// </summary>
        public AlertsIds alerts
        {
            get
            {
                return this.alertsField;
            }
            set
            {
                this.alertsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("user", IsNullable = false)]
        public List<DataScanHostUsers_logged_onUser> users_logged_on
        {
            get
            {
                return this.users_logged_onField;
            }
            set
            {
                this.users_logged_onField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("app", IsNullable = false)]
        public List<DataScanHostApps_installedApp> apps_installed
        {
            get
            {
                return this.apps_installedField;
            }
            set
            {
                this.apps_installedField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("DisplayAdapter", IsNullable = false)]
        public List<DataScanHostDisplayAdaptersDisplayAdapter> DisplayAdapters
        {
            get
            {
                return this.displayAdaptersField;
            }
            set
            {
                this.displayAdaptersField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("processor", IsNullable = false)]
        public List<DataScanHostProcessorsProcessor> processors
        {
            get
            {
                return this.processorsField;
            }
            set
            {
                this.processorsField = value;
            }
        }

        public string pdc
        {
            get
            {
                return this.pdcField;
            }
            set
            {
                this.pdcField = value;
            }
        }

        public string bdc
        {
            get
            {
                return this.bdcField;
            }
            set
            {
                this.bdcField = value;
            }
        }

        public string mask
        {
            get
            {
                return this.maskField;
            }
            set
            {
                this.maskField = value;
            }
        }

        public int reg
        {
            get
            {
                return this.regField;
            }
            set
            {
                this.regField = value;
            }
        }

        public int information
        {
            get
            {
                return this.informationField;
            }
            set
            {
                this.informationField = value;
            }
        }

        public string www
        {
            get
            {
                return this.wwwField;
            }
            set
            {
                this.wwwField = value;
            }
        }

        public string wwwkind
        {
            get
            {
                return this.wwwkindField;
            }
            set
            {
                this.wwwkindField = value;
            }
        }

        public string smbhostname
        {
            get
            {
                return this.smbhostnameField;
            }
            set
            {
                this.smbhostnameField = value;
            }
        }

        public string username
        {
            get
            {
                return this.usernameField;
            }
            set
            {
                this.usernameField = value;
            }
        }

        /// <summary>
        /// SNMP is an int, while SMB and NMB just below are strings, so only this one needs numeric
        /// text.
        /// </summary>
        public int SNMP
        {
            get
            {
                return this.sNMPField;
            }
            set
            {
                this.sNMPField = value;
            }
        }

        public string SMB
        {
            get
            {
                return this.sMBField;
            }
            set
            {
                this.sMBField = value;
            }
        }

        public string NMB
        {
            get
            {
                return this.nMBField;
            }
            set
            {
                this.nMBField = value;
            }
        }

        public string mac_vendor
        {
            get
            {
                return this.mac_vendorField;
            }
            set
            {
                this.mac_vendorField = value;
            }
        }

        public string mac
        {
            get
            {
                return this.macField;
            }
            set
            {
                this.macField = value;
            }
        }

        public string kernel
        {
            get
            {
                return this.kernelField;
            }
            set
            {
                this.kernelField = value;
            }
        }

        public string VulnerabilityLevel
        {
            get
            {
                return this.vulnerabilityLevelField;
            }
            set
            {
                this.vulnerabilityLevelField = value;
            }
        }

        public string VirtualizationTechnology
        {
            get
            {
                return this.virtualizationTechnologyField;
            }
            set
            {
                this.virtualizationTechnologyField = value;
            }
        }

        public string OrganizationalUnit
        {
            get
            {
                return this.organizationalUnitField;
            }
            set
            {
                this.organizationalUnitField = value;
            }
        }

        /// <summary>
        /// Integer flag. Text such as "true" would fail deserialization, as with iswindows.
        /// </summary>
        public int IsVirtualMachine
        {
            get
            {
                return this.isVirtualMachineField;
            }
            set
            {
                this.isVirtualMachineField = value;
            }
        }

        public string OSSerialNumber
        {
            get
            {
                return this.oSSerialNumberField;
            }
            set
            {
                this.oSSerialNumberField = value;
            }
        }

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

        public string WMI
        {
            get
            {
                return this.wMIField;
            }
            set
            {
                this.wMIField = value;
            }
        }

        public string ScanEnded
        {
            get
            {
                return this.scanEndedField;
            }
            set
            {
                this.scanEndedField = value;
            }
        }

        /// <summary>
        /// Wrapper "StorageDevices" with one "StorageDevice" child per entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("StorageDevice", IsNullable = false)]
        public List<DataScanHostStorageDevicesStorageDevice> StorageDevices
        {
            get
            {
                return this.storageDevicesField;
            }
            set
            {
                this.storageDevicesField = value;
            }
        }

        public DataScanHostRegrun regrun
        {
            get
            {
                return this.regrunField;
            }
            set
            {
                this.regrunField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("domain", IsNullable = false)]
        public List<DataScanHostDomainsDomain> domains
        {
            get
            {
                return this.domainsField;
            }
            set
            {
                this.domainsField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("snmpentry", IsNullable = false)]
        public List<DataScanHostSnmp_systemSnmpentry> snmp_system
        {
            get
            {
                return this.snmp_systemField;
            }
            set
            {
                this.snmp_systemField = value;
            }
        }

        public DataScanHostMobileDevice MobileDevice
        {
            get
            {
                return this.mobileDeviceField;
            }
            set
            {
                this.mobileDeviceField = value;
            }
        }

        /// <summary>
        /// Each entry is an "Error" element whose data sits in attributes, as
        /// DataScanHostErrorsError declares.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Error", IsNullable = false)]
        public List<DataScanHostErrorsError> Errors
        {
            get
            {
                return this.errorsField;
            }
            set
            {
                this.errorsField = value;
            }
        }

        public DataScanHostDeployment Deployment
        {
            get
            {
                return this.deploymentField;
            }
            set
            {
                this.deploymentField = value;
            }
        }        

        /// <summary>
        /// XmlAttribute writes this as an attribute on the host element itself instead of a child
        /// element. It must still be integer text.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int visible
        {
            get
            {
                return this.visibleField;
            }
            set
            {
                this.visibleField = value;
            }
        }

        /// <summary>
        /// Backing field for visible. Its position after the properties has no effect on
        /// serialization.
        /// </summary>
        private int visibleField;

        /// <summary>
        /// Converter passed to List.ConvertAll by AllWMINetDevices. Each call builds a new
        /// WMINetDevicesEF from one transport device, which gives the tagging lambdas fresh objects
        /// to modify.
        /// </summary>
        private static WMINetDevicesEF ConvertDevices(DataScanHostTransportsDevice devices)
        {
            return new WMINetDevicesEF(devices);
        }
    }

    /// <summary>
    /// Identity details of the scanned computer. All five values are strings, so Timestamp is kept
    /// as raw text, unlike the host-level int timestamp.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostComputer
    {
        private string nameField;
        private string dnsNameField;
        private string ipField;
        private string macField;
        private string timestampField;

        public string Name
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

        public string DnsName
        {
            get
            {
                return this.dnsNameField;
            }
            set
            {
                this.dnsNameField = value;
            }
        }

        public string IP
        {
            get
            {
                return this.ipField;
            }
            set
            {
                this.ipField = value;
            }
        }

        public string Mac
        {
            get
            {
                return this.macField;
            }
            set
            {
                this.macField = value;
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
    }

    /// <summary>
    /// A named group with its detail entries. GroupDetails uses XmlArrayItem, so its details sit
    /// directly under a "GroupDetails" wrapper as "GroupDetail" elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostComputerGroupsComputerGroup
    {
        private string nameField;
        private List<DataScanHostComputerGroupsComputerGroupGroupDetailsGroupDetail> groupDetailsField;

        public string Name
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

        /// <summary>
        /// Binds the list directly instead of going through
        /// DataScanHostComputerGroupsComputerGroupGroupDetails, so no extra wrapper level appears
        /// in this element's XML.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("GroupDetail", IsNullable = false)]
        public List<DataScanHostComputerGroupsComputerGroupGroupDetailsGroupDetail> GroupDetails
        {
            get
            {
                return this.groupDetailsField;
            }
            set
            {
                this.groupDetailsField = value;
            }
        }
    }

    /// <summary>
    /// Holds a list of group details behind a property named GroupDetail. With XmlArrayItem, an
    /// element of this type would contain a "GroupDetail" wrapper, which in turn holds
    /// "GroupDetail" items.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostComputerGroupsComputerGroupGroupDetails
    {
        private List<DataScanHostComputerGroupsComputerGroupGroupDetailsGroupDetail> groupDetailField;

        [System.Xml.Serialization.XmlArrayItemAttribute("GroupDetail", IsNullable = false)]
        public List<DataScanHostComputerGroupsComputerGroupGroupDetailsGroupDetail> GroupDetail
        {
            get
            {
                return this.groupDetailField;
            }
            set
            {
                this.groupDetailField = value;
            }
        }
    }

    /// <summary>
    /// One group detail entry. Type and Exception are int elements that read as 0 when absent, and
    /// Data holds free text.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostComputerGroupsComputerGroupGroupDetailsGroupDetail
    {
        private int typeField;
        private string dataField;
        private int exceptionField;

        public int Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        public string Data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }

        /// <summary>
        /// Element named "Exception", holding an integer value.
        /// </summary>
        public int Exception
        {
            get
            {
                return this.exceptionField;
            }
            set
            {
                this.exceptionField = value;
            }
        }
    }

    /// <summary>
    /// Hardware and OS identity of the host. OsInstallDate and WarrantyExpiration stay unparsed
    /// strings, because no formats are applied to them here. FormFactor is an int and must be
    /// numeric in the XML.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostComputerSystem
    {
        private string manufacturerField;
        private string modelNameField;
        private string modelNumberField;
        private string serialNumberField;
        private string osInstallDateField;
        private string warrantyExpirationField;
        private int formFactorField;
        private string serviceTagField;

        public string Manufacturer
        {
            get
            {
                return this.manufacturerField;
            }
            set
            {
                this.manufacturerField = value;
            }
        }

        public string ModelName
        {
            get
            {
                return this.modelNameField;
            }
            set
            {
                this.modelNameField = value;
            }
        }

        public string ModelNumber
        {
            get
            {
                return this.modelNumberField;
            }
            set
            {
                this.modelNumberField = value;
            }
        }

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

        public string OsInstallDate
        {
            get
            {
                return this.osInstallDateField;
            }
            set
            {
                this.osInstallDateField = value;
            }
        }

        public string WarrantyExpiration
        {
            get
            {
                return this.warrantyExpirationField;
            }
            set
            {
                this.warrantyExpirationField = value;
            }
        }

        public int FormFactor
        {
            get
            {
                return this.formFactorField;
            }
            set
            {
                this.formFactorField = value;
            }
        }

        public string ServiceTag
        {
            get
            {
                return this.serviceTagField;
            }
            set
            {
                this.serviceTagField = value;
            }
        }
    }

    /// <summary>
    /// Deployment summary for the host. Completed is an int element, while Error and Files are free
    /// text, and the per-step entries appear under "DeploymentDetails" as "DeploymentDetail"
    /// elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostDeployment
    {
        private string targetField;
        private string filesField;
        private int completedField;
        private string errorField;
        private List<DataScanHostDeploymentDeploymentDetail> deploymentDetailsField;

        public string Target
        {
            get
            {
                return this.targetField;
            }
            set
            {
                this.targetField = value;
            }
        }

        public string Files
        {
            get
            {
                return this.filesField;
            }
            set
            {
                this.filesField = value;
            }
        }

        public int Completed
        {
            get
            {
                return this.completedField;
            }
            set
            {
                this.completedField = value;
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

        [System.Xml.Serialization.XmlArrayItemAttribute("DeploymentDetail", IsNullable = false)]
        public List<DataScanHostDeploymentDeploymentDetail> DeploymentDetails
        {
            get
            {
                return this.deploymentDetailsField;
            }
            set
            {
                this.deploymentDetailsField = value;
            }
        }
    }

    /// <summary>
    /// One deployment step. Completed and Type are int elements defaulting to 0, so an absent value
    /// reads the same as 0.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostDeploymentDeploymentDetail
    {
        private string displayNameField;
        private string commandDetailsField;
        private int completedField;
        private int typeField;

        public string DisplayName
        {
            get
            {
                return this.displayNameField;
            }
            set
            {
                this.displayNameField = value;
            }
        }

        public string CommandDetails
        {
            get
            {
                return this.commandDetailsField;
            }
            set
            {
                this.commandDetailsField = value;
            }
        }

        public int Completed
        {
            get
            {
                return this.completedField;
            }
            set
            {
                this.completedField = value;
            }
        }

        public int Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

    /// <summary>
    /// Every member carries XmlAttribute, so each adapter is one "DisplayAdapter" element whose
    /// values are all attributes. InstalledRam must be integer attribute text or deserialization
    /// fails.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostDisplayAdaptersDisplayAdapter
    {
        private string nameField;
        private string descriptionField;
        private string manufacturerField;
        private string interfaceTypeField;
        private int installedRamField;
        private string currentResolutionField;
        private string serialNumberField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Manufacturer
        {
            get
            {
                return this.manufacturerField;
            }
            set
            {
                this.manufacturerField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InterfaceType
        {
            get
            {
                return this.interfaceTypeField;
            }
            set
            {
                this.interfaceTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int InstalledRam
        {
            get
            {
                return this.installedRamField;
            }
            set
            {
                this.installedRamField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CurrentResolution
        {
            get
            {
                return this.currentResolutionField;
            }
            set
            {
                this.currentResolutionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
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
    /// Every member carries XmlAttribute, so each error is one "Error" element with four
    /// attributes. WindowsErrCode and Timestamp are strings, so any code or time text is kept as
    /// written, without numeric or date checks.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostErrorsError
    {
        private string textField;
        private string windowsErrCodeField;
        private string contextField;
        private string timestampField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string WindowsErrCode
        {
            get
            {
                return this.windowsErrCodeField;
            }
            set
            {
                this.windowsErrCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Context
        {
            get
            {
                return this.contextField;
            }
            set
            {
                this.contextField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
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
    }
}
