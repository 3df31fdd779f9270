namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Sections of the scanned host that are read with the host but whose content nothing uses;
    /// their child elements are skipped on reading.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class DataScanHostServices { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostNamesName { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostSharesShare { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostGroupsGroup { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostSessionsSession { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostProcessesProcess { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostTod { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostPolicy { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostRegistryReg { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostSec_audit_events { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostPortsPort { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostRegrun { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostDomainsDomain { }

    [XmlType(AnonymousType = true)]
    public class DataScanHostSnmp_systemSnmpentry { }

    /// <summary>
    /// The host's network transports, one repeated element per kind of adapter, with no wrapper.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class DataScanHostTransports
    {
        [XmlElement("device_phisical_wired")]
        public List<DataScanHostTransportsDevice> device_phisical_wired { get; set; }

        [XmlElement("device_virtual")]
        public List<DataScanHostTransportsDevice> device_virtual { get; set; }

        [XmlElement("device_software_enumerated")]
        public List<DataScanHostTransportsDevice> device_software_enumerated { get; set; }

        [XmlElement("device_phisical_wireless")]
        public List<DataScanHostTransportsDevice> device_phisical_wireless { get; set; }
    }

    /// <summary>
    /// One drive of the host; sizes are kept as the text the scan wrote.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class DataScanHostDrivesDrive
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string fs_type { get; set; }

        [XmlAttribute]
        public string total_space { get; set; }

        [XmlAttribute]
        public string free_space { get; set; }
    }

    /// <summary>
    /// One processor of the host; speed is kept as text.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class DataScanHostProcessorsProcessor
    {
        [XmlAttribute]
        public string vendor { get; set; }

        [XmlAttribute]
        public string model { get; set; }

        [XmlAttribute]
        public string speed { get; set; }

        [XmlAttribute]
        public string flags { get; set; }

        [XmlAttribute]
        public string Description { get; set; }
    }

    /// <summary>
    /// One installed application; dates are kept as the text the scan wrote.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class DataScanHostApps_installedApp
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string publisher { get; set; }

        [XmlAttribute]
        public string version { get; set; }

        [XmlAttribute]
        public string appType { get; set; }

        [XmlAttribute]
        public int type { get; set; }

        [XmlAttribute]
        public int ApprovedForSilentUninstal { get; set; }

        [XmlAttribute]
        public string Group { get; set; }

        [XmlAttribute]
        public string InstallDate { get; set; }

        [XmlAttribute]
        public int unauthorized { get; set; }

        [XmlAttribute]
        public int is_real_time { get; set; }

        [XmlAttribute]
        public int is_up_to_date { get; set; }

        [XmlAttribute]
        public string last_update { get; set; }

        [XmlAttribute]
        public string ProductKey { get; set; }

        [XmlAttribute]
        public string SerialNumber { get; set; }

        [XmlAttribute]
        public string UninstallString { get; set; }

        [XmlAttribute]
        public string UserName { get; set; }
    }

    /// <summary>
    /// One table of the host's software inventory: named records of named fields.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class DataScanHostTablesTable
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Record")]
        public List<DataScanHostTablesTableRecord> Record { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class DataScanHostTablesTableRecord
    {
        [XmlElement("Field")]
        public List<DataScanHostTablesTableRecordField> Field { get; set; }
    }

    /// <summary>
    /// A field's name is an attribute and its value the element's text.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class DataScanHostTablesTableRecordField
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlText]
        public string Field { get; set; }
    }
}
