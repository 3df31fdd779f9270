/*
 * Patch records for XmlSerializer: an abstract base holds the text fields common to installed and
 * missing patches, and two subclasses add their own fields. PatchesInstalled pairs several int
 * properties with XmlIgnore'd bool "Specified" flags. Following XmlSerializer's convention, a
 * false flag omits the matching value on write, and the serializer sets the flag to true when the
 * value is present on read. PatchesMissing has no such flags, so its ints are always written.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    /// <summary>
    /// XmlSerializer also serializes the base class's public properties for each subclass.
    /// </summary>
    public abstract class PatchesBase
    {
        public virtual string title { get; set; }

        public virtual string url { get; set; }
        
        public virtual string switches { get; set; }
        
        public virtual string updatetype { get; set; }
        
        public virtual string severity { get; set; }
        
        public virtual string supersedindex { get; set; }
        
        public virtual string filedigest { get; set; }
        
        public virtual string filename { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PatchesInstalled : PatchesBase
    {
        public string bulletinid { get; set; }

        /// <summary>
        /// DataType "date" writes only the calendar date, so any time of day is lost on a round
        /// trip. An unset DateTime is written as its default, 0001-01-01.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime date { get; set; }

        public string AppliesTo { get; set; }

        public string name { get; set; }

        public string filesize { get; set; }

        public string fileurl { get; set; }

        public string msipatchguid { get; set; }

        public string digestalgorithm { get; set; }

        public string UninstallCommand { get; set; }
        
        public int IsUninstallable { get; set; }

        /// <summary>
        /// While this stays false, which it does by default, IsUninstallable is left out of the
        /// output even if it holds a value. The other Specified flags work the same way for their
        /// paired properties.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsUninstallableSpecified { get; set; }

        public string OSFamily { get; set; }
        
        public int IsMajorVersionUpgrade { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsMajorVersionUpgradeSpecified { get; set; }

        public int IsSecurityUpdate { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsSecurityUpdateSpecified { get; set; }
        
        public int RequiresLicenseKeyUpdate { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool RequiresLicenseKeyUpdateSpecified { get; set; }

        public string References { get; set; }

        public string vendor { get; set; }

        public string Product { get; set; }

        public int IsDeployable { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsDeployableSpecified { get; set; }

        public int IsForMobileDevice { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsForMobileDeviceSpecified { get; set; }

        [System.Xml.Serialization.XmlArrayItem("PatchesLocalizedData", IsNullable = false)]
        public List<DataScanHostAlertsProductHotfixPatchLocalizationPatchesLocalizedData> PatchLocalization { get; set; }

        /// <summary>
        /// hidden is an attribute on the patch element, not a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int hidden { get; set; }

        /// <summary>
        /// hiddenSpecified controls whether the hidden attribute is written, following the same
        /// Specified convention.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hiddenSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PatchesMissing : PatchesBase
    {
        public string bulletinid { get; set; }

        /// <summary>
        /// Unlike PatchesInstalled, date here is nullable, so a missing date does not turn into
        /// 0001-01-01.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.Nullable<System.DateTime> date { get; set; }

        public string name { get; set; }
        
        public string vendor { get; set; }
        
        /// <summary>
        /// With no Specified flags, each int in this class is always written, as 0 when unset, and
        /// an absent element reads back as 0.
        /// </summary>
        public int IsDeployable { get; set; }

        public int IsForMobileDevice { get; set; }

        public string filesize { get; set; }

        public string fileurl { get; set; }

        public string msipatchguid { get; set; }

        public string digestalgorithm { get; set; }

        public string UninstallCommand { get; set; }
        
        public int IsUninstallable { get; set; }

        public string AppliesTo { get; set; }

        public string OSFamily { get; set; }
        
        public int IsMajorVersionUpgrade { get; set; }

        public int IsSecurityUpdate { get; set; }
        
        public string Product { get; set; }
        
        public string References { get; set; }

        /// <summary>
        /// This XmlArrayItem leaves out IsNullable=false, which PatchesInstalled sets for the same
        /// list.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("PatchesLocalizedData")]
        public List<DataScanHostAlertsProductHotfixPatchLocalizationPatchesLocalizedData> PatchLocalization { get; set; }

        public int RequiresLicenseKeyUpdate { get; set; }
    }
}
