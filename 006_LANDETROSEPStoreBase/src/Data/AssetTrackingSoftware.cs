/*
 * Models a machine's software inventory in two shapes: a flat list of generic software rows, and a
 * specific-software record that groups products by category. Each category entry derives from
 * SoftwareRelation and points at a Software row that holds the product's identity, version and
 * license data. Several category entries can therefore reference the same Software object, which
 * keeps that common data once. Classes with a TableAttribute map to named tables, while the
 * category subclasses carry no table name of their own. Each list property starts empty from its
 * owner's constructor, and all members are DataMember properties for DataContract serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data
{
    /// <summary>
    /// Top of the software inventory. The constructor creates both parts, so GenericSoftware is an
    /// empty list and SpecificSoftware an empty record with its own empty lists. Objects built by
    /// DataContractSerializer skip this constructor and keep only what the data holds.
    /// </summary>
    [DataContract]
    public class AssetTrackingSoftware : Entry
    {
        [DataMember]
        public List<AssetTrackingGenericSoftware> GenericSoftware { get; set; }
        [DataMember]
        public AssetTrackingSpecificSoftware SpecificSoftware { get; set; }

        public AssetTrackingSoftware()
        {
            GenericSoftware = new List<AssetTrackingGenericSoftware>();
            SpecificSoftware = new AssetTrackingSpecificSoftware();
        }
    }
    
    /// <summary>
    /// One installed application from a flat listing, stored in the GenericSoftware table. Status
    /// fields use the project's enum types rather than bool. LastUpdate and InstallDate are
    /// nullable and stay null when no date is supplied.
    /// </summary>
    [DataContract]
    [TableAttribute("GenericSoftware")]
    public class AssetTrackingGenericSoftware : Entry
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public SecurityAppType SecurityAppType { get; set; }
        [DataMember]
        public RealtimeMode IsRealTime { get; set; }
        [DataMember]
        public UpdatedStatus IsUpToDate { get; set; }
        [DataMember]
        public DateTime? LastUpdate { get; set; }
        [DataMember]
        public AssetTrackingBool IsAuthorized { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public string Publisher { get; set; }
        [DataMember]
        public string UninstallString { get; set; }
        [DataMember]
        public SilentUninstallMode ApprovedForSilentUninstall { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string ProductKey { get; set; }
        [DataMember]
        public ApplicationType ApplicationType { get; set; }
        [DataMember]
        public string Group { get; set; }
        [DataMember]
        public DateTime? InstallDate { get; set; }
        [DataMember]
        public string ComputerUid { get; set; }
        [DataMember]
        public string AppsInstalledUid { get; set;}
        [DataMember]
        public string Hash { get; set; }
    }
    
    /// <summary>
    /// Groups a machine's products by category and is stored in the SpecificSoftware table. The
    /// Software list holds the product rows themselves. SoftwareDetail, SoftwareUpdate and each
    /// category list hold SoftwareRelation entries that point at such rows. An entry's Software
    /// reference and the Software list are set independently by whoever fills this record.
    /// </summary>
    [DataContract]
    [TableAttribute("SpecificSoftware")]
    public class AssetTrackingSpecificSoftware : Entry
    {
        [DataMember]
        public List<Software> Software { get; set; }
        [DataMember]
        public List<AssetTrackingSoftwareDetail> SoftwareDetail { get; set; }
        [DataMember]
        public List<AssetTrackingSoftwareUpdate> SoftwareUpdate { get; set; }      
        [DataMember]
        public List<AntiPhishingSoftware> AntiPhishingSoftware { get; set; }
        [DataMember]
        public List<AntispywareSoftware> AntispywareSoftware { get; set; }
        [DataMember]
        public List<AntivirusSoftware> AntivirusSoftware { get; set; }
        [DataMember]
        public List<BackupClientSoftware> BackupClientSoftware { get; set; }
        [DataMember]
        public List<DataLossPreventionSoftware> DataLossPreventionSoftware { get; set; }
        [DataMember]
        public List<DeviceAccessControlSoftware> DeviceAccessControlSoftware { get; set; }
        [DataMember]
        public List<DiskEncryptionSoftware> DiskEncryptionSoftware { get; set; }
        [DataMember]
        public List<FirewallSoftware> FirewallSoftware { get; set; }
        [DataMember]
        public List<HealthAgentSoftware> HealthAgentSoftware { get; set; }
        [DataMember]
        public List<InstantMessengerSoftware> InstantMessengerSoftware { get; set; }
        [DataMember]
        public List<PatchManagementSoftware> PatchManagementSoftware { get; set; }
        [DataMember]
        public List<P2pSoftware> P2pSoftware { get; set; }
        [DataMember]
        public List<UrlFilteringSoftware> UrlFilteringSoftware { get; set; }
        [DataMember]
        public List<VirtualMachineSoftware> VirtualMachineSoftware { get; set; }
        [DataMember]
        public List<VpnClientSoftware> VpnClientSoftware { get; set; }
        [DataMember]
        public List<WebBrowserSoftware> WebBrowserSoftware { get; set; }

        /// <summary>
        /// Creates all 19 lists empty, so a collector can append to any category without null
        /// checks.
        /// </summary>
        public AssetTrackingSpecificSoftware()
        {
            // The property and the type share the name Software; in a type position such as new
            // List<Software>() the name always means the type, so renaming either side needs care.
            Software = new List<Software>();
            SoftwareDetail = new List<AssetTrackingSoftwareDetail>();
            SoftwareUpdate = new List<AssetTrackingSoftwareUpdate>();
            AntiPhishingSoftware = new List<AntiPhishingSoftware>();
            AntispywareSoftware = new List<AntispywareSoftware>();
            AntivirusSoftware = new List<AntivirusSoftware>();
            BackupClientSoftware = new List<BackupClientSoftware>();
            DataLossPreventionSoftware = new List<DataLossPreventionSoftware>();
            DeviceAccessControlSoftware = new List<DeviceAccessControlSoftware>();
            DiskEncryptionSoftware = new List<DiskEncryptionSoftware>();
            FirewallSoftware = new List<FirewallSoftware>();
            HealthAgentSoftware = new List<HealthAgentSoftware>();
            InstantMessengerSoftware = new List<InstantMessengerSoftware>();
            PatchManagementSoftware = new List<PatchManagementSoftware>();
            P2pSoftware = new List<P2pSoftware>();
            UrlFilteringSoftware = new List<UrlFilteringSoftware>();
            VirtualMachineSoftware = new List<VirtualMachineSoftware>();
            VpnClientSoftware = new List<VpnClientSoftware>();
            WebBrowserSoftware = new List<WebBrowserSoftware>();
        }
    }

    /// <summary>
    /// Abstract base for every per-product record in the category lists. Its Software property ties
    /// the record to the product row it describes, and subclasses add only the fields their
    /// category reports.
    /// </summary>
    [DataContract]
    public abstract class SoftwareRelation : Entry
    {
        [DataMember]
        public Software Software { get; set; }
    }

    /// <summary>
    /// Core product row in the SpecificSoftwareEntry table, referenced by SoftwareRelation records.
    /// ScanId, ProductId and GuiLanguageId are ints and read 0 when unset.
    /// </summary>
    [DataContract]
    [TableAttribute("SpecificSoftwareEntry")]
    public class Software : Entry
    {
        /// <summary>
        /// NotMapped keeps LanguardId out of the table while DataMember still serializes it, so the
        /// value travels with the object but is not persisted through this mapping.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string LanguardId { get; set; }
        [DataMember]
        public int ScanId { get; set; }
        [DataMember]
        public int ProductId { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public string VendorName { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DateTime? ExpirationDate { get; set; }
        [DataMember]
        public string InstallDir { get; set; }
        [DataMember]
        public LicenseType LicenseType { get; set; }
        [DataMember]
        public int GuiLanguageId { get; set; }
        [DataMember]
        public string UpdateUri { get; set; }
        /// <summary>
        /// IsExpired is set on its own and is not computed from ExpirationDate in this class; a
        /// product without an expiration keeps null in that date.
        /// </summary>
        [DataMember]
        public AssetTrackingBool IsExpired { get; set; }
        [DataMember]
        public SoftwareAuthenticity IsAuthentic { get; set; }
        [DataMember]
        public string Capabilities { get; set; }
        [DataMember]
        public string ComputerUid { get; set; }
    }

    /// <summary>
    /// A free-form category, name and value triple about one product, stored in the SoftwareDetail
    /// table; a product can have any number of such rows.
    /// </summary>
    [DataContract]
    [TableAttribute("SoftwareDetail")]
    public class AssetTrackingSoftwareDetail : SoftwareRelation
    {
        [DataMember]
        public string Category { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// Definition and engine update state of one product, stored in the SoftwareUpdate table.
    /// </summary>
    [DataContract]
    [TableAttribute("SoftwareUpdate")]
    public class AssetTrackingSoftwareUpdate : SoftwareRelation
    {
        [DataMember]
        public AssetTrackingBool IsUpdateLatest { get; set; }
        [DataMember]
        public  AssetTrackingBool IsEngineLatest { get; set; }
        /// <summary>
        /// Unlike the other dates here this one is not nullable, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        public DateTime DefinitionTime { get; set; }
        [DataMember]
        public string DefinitionVersion { get; set; }
        [DataMember]
        public string DefinitionSignature { get; set; }
        [DataMember]
        public string EngineVersion { get; set; }
        [DataMember]
        public ProductType ProductType { get; set; }
    }

    /// <summary>
    /// The three application fields are plain strings, not collections, stored as given.
    /// </summary>
    [DataContract]
    public class AntiPhishingSoftware : SoftwareRelation
    {
        [DataMember]
        public string EnabledForApplications { get; set; }
        [DataMember]
        public string InstalledForApplications { get; set; }
        [DataMember]
        public string SupportedApplications { get; set; }
    }

    /// <summary>
    /// Has the same members as AntivirusSoftware in a different order. DataContractSerializer
    /// orders members that have no Order value alphabetically, so declaration order does not change
    /// the serialized form.
    /// </summary>
    [DataContract]
    public class AntispywareSoftware : SoftwareRelation
    {
        [DataMember]
        public AssetTrackingBool IsRealtimeProtectionEnabled { get; set; }
        [DataMember]
        public string DefinitionFilesDirectories { get; set; }
        [DataMember]
        public string DefinitionFilesSignatures { get; set; }
        [DataMember]
        public DateTime? DefinitionFilesTimestamp { get; set; }
        [DataMember]
        public string DefinitionFilesVersion { get; set; }
        [DataMember]
        public string EngineVersion { get; set; }
        [DataMember]
        public DateTime? LastFullSystemScanTime { get; set; }
    }

    [DataContract]
    public class AntivirusSoftware : SoftwareRelation
    {
        [DataMember]
        public AssetTrackingBool IsRealtimeProtectionEnabled { get; set; }
        [DataMember]
        public string DefinitionFilesDirectories { get; set; }
        [DataMember]
        public DateTime? DefinitionFilesTimestamp { get; set; }
        [DataMember]
        public string DefinitionFilesSignatures { get; set; }
        [DataMember]
        public string DefinitionFilesVersion { get; set; }
        [DataMember]
        public string EngineVersion { get; set; }
        [DataMember]
        public DateTime? LastFullSystemScanTime { get; set; }
    }

    /// <summary>
    /// Adds no fields; an entry only marks its linked Software as belonging to this category.
    /// </summary>
    [DataContract]
    public class BackupClientSoftware : SoftwareRelation
    {
    }

    /// <summary>
    /// IsEnabled is an AssetTrackingBool, which reads as the enum's zero member when unset.
    /// </summary>
    [DataContract]
    public class DataLossPreventionSoftware : SoftwareRelation
    {
        [DataMember]
        public AssetTrackingBool IsEnabled { get; set; }
    }

    [DataContract]
    public class DeviceAccessControlSoftware : SoftwareRelation
    {
        [DataMember]
        public string ProtectedDevices { get; set; }
        [DataMember]
        public string SupportedDevices { get; set; }
        [DataMember]
        public AssetTrackingBool DeviceControlEnabled { get; set; }
    }

    [DataContract]
    public class DiskEncryptionSoftware : SoftwareRelation
    {
        [DataMember]
        public string SupportedEncryptionTypes { get; set; }
    }

    [DataContract]
    public class FirewallSoftware : SoftwareRelation
    {
        [DataMember]
        public string FirewallPolicy { get; set; }
        [DataMember]
        public AssetTrackingBool IsEnabled { get; set; }
    }

    [DataContract]
    public class HealthAgentSoftware : SoftwareRelation
    {
        [DataMember]
        public AssetTrackingBool IsAgentRunning { get; set; }
        [DataMember]
        public AssetTrackingBool IsSystemInCompliance { get; set; }
    }

    /// <summary>
    /// Mixes free-text account, archive and protocol fields with three AssetTrackingBool states of
    /// the messenger.
    /// </summary>
    [DataContract]
    public class InstantMessengerSoftware : SoftwareRelation
    {
        [DataMember]
        public string ArchivesDirectory { get; set; }
        [DataMember]
        public string AccountNameOfSignedInUser { get; set; }
        [DataMember]
        public AssetTrackingBool IsMessageArchivingEnabled { get; set; }
        [DataMember]
        public string SupportedProtocols { get; set; }
        [DataMember]
        public AssetTrackingBool IsRunning { get; set; }
        [DataMember]
        public AssetTrackingBool IsConnected { get; set; }
    }

    /// <summary>
    /// Combines enum-typed server and automatic-update state with a free-text server path.
    /// LastScanTime is nullable and stays null when no scan is reported.
    /// </summary>
    [DataContract]
    public class PatchManagementSoftware : SoftwareRelation
    {
        [DataMember]
        public UpdateServerType UpdateServerType { get; set; }
        [DataMember]
        public string UpdateServerPath { get; set; }
        [DataMember]
        public AssetTrackingBool AgentIsEnabled { get; set; }
        [DataMember]
        public AutomaticUpdatesStatus AutomaticUpdatesStatus { get; set; }
        [DataMember]
        public DateTime? LastScanTime { get; set; }
    }

    [DataContract]
    public class P2pSoftware : SoftwareRelation
    {
        [DataMember]
        public AssetTrackingBool IsRunning { get; set; }
        [DataMember]
        public string SupportedNetworks { get; set; }
    }

    [DataContract]
    public class UrlFilteringSoftware : SoftwareRelation
    {
        [DataMember]
        public AssetTrackingBool IsEnabled { get; set; }
        [DataMember]
        public DateTime? LastUpdateTime { get; set; }
    }

    [DataContract]
    public class VirtualMachineSoftware : SoftwareRelation
    {
        [DataMember]
        public HypervisorType HypervisorType { get; set; }
    }

    /// <summary>
    /// ActiveConnections and Profiles are single strings. VpnType is an enum that reads as its zero
    /// member when unset.
    /// </summary>
    [DataContract]
    public class VpnClientSoftware : SoftwareRelation
    {
        [DataMember]
        public string ActiveConnections { get; set; }
        [DataMember]
        public string Profiles { get; set; }
        [DataMember]
        public VpnType VpnType { get; set; }
    }

    /// <summary>
    /// ProxyPort is a string rather than a number, so it is stored without range checks. ProxyId
    /// and ProxyMode are set independently of each other.
    /// </summary>
    [DataContract]
    public class WebBrowserSoftware : SoftwareRelation
    {
        [DataMember]
        public ProxyMode ProxyMode { get; set; }
        [DataMember]
        public string ProxyId { get; set; }
        [DataMember]
        public string ProxyPort { get; set; }
        [DataMember]
        public AssetTrackingBool IsCertCompliant { get; set; }
        [DataMember]
        public AssetTrackingBool IsDefaultBrowser { get; set; }
        [DataMember]
        public AssetTrackingBool IsPopupBlockerEnabled { get; set; }
    }
}
