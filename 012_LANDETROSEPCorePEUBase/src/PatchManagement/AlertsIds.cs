/*
 * Defines the XmlSerializer-mapped classes for a scan's alert data. A container holds three lists:
 * products with missing hotfixes, severity entries and informational alerts. A product subclass
 * adds a hotfix list, and a localization holder keeps patch text for each language.
 * Deserialization fills these objects from the XML shape their attributes describe, and
 * serialization writes the same shape back. The classes hold no logic beyond plain get and set, so
 * every list field is null until something assigns it.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    /// <summary>
    /// AnonymousType = true keeps the serializer from emitting a named schema type for this class,
    /// so its element name comes from the property or root that uses it.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class AlertsIds
    {

        /// <summary>
        /// No initializer, so code building an instance in memory must assign a list before adding
        /// products.
        /// </summary>
        private System.Collections.Generic.List<ProductsMissing> missing_hotfixesField;

        private System.Collections.Generic.List<DataScanHostAlertsSeverity> severityField;

        private System.Collections.Generic.List<DataScanHostAlertsAlert> information_AlertsField;

        /// <summary>
        /// Written as a wrapper element named missing_hotfixes that contains one product element
        /// per item; IsNullable = false means null entries are skipped rather than written as nil
        /// elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("product", IsNullable = false)]
        public System.Collections.Generic.List<ProductsMissing> missing_hotfixes
        {
            get
            {
                return this.missing_hotfixesField;
            }
            set
            {
                this.missing_hotfixesField = value;
            }
        }

        /// <summary>
        /// No wrapper element: each item is a severity element placed directly inside the
        /// containing element, so changing this attribute changes the XML shape that is expected.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("severity")]
        public System.Collections.Generic.List<DataScanHostAlertsSeverity> severity
        {
            get
            {
                return this.severityField;
            }
            set
            {
                this.severityField = value;
            }
        }

        /// <summary>
        /// The wrapper element takes the property name Information_Alerts, with its capital I, and
        /// holds alert children; XML names are matched case-sensitively.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("alert", IsNullable = false)]
        public System.Collections.Generic.List<DataScanHostAlertsAlert> Information_Alerts
        {
            get
            {
                return this.information_AlertsField;
            }
            set
            {
                this.information_AlertsField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ProductsMissing : Product
    {

        private System.Collections.Generic.List<PatchesMissing> hotfixField;

        /// <summary>
        /// Repeated hotfix elements sit directly under the product element with no wrapper; if none
        /// appear, the list may stay null, so readers should check it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("hotfix")]
        public System.Collections.Generic.List<PatchesMissing> hotfix
        {
            get
            {
                return this.hotfixField;
            }
            set
            {
                this.hotfixField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostAlertsProductHotfixPatchLocalization
    {

        private System.Collections.Generic.List<DataScanHostAlertsProductHotfixPatchLocalizationPatchesLocalizedData> patchesLocalizedDataField;

        /// <summary>
        /// Each PatchesLocalizedData child becomes one entry, so a document with three languages
        /// yields three entries, in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PatchesLocalizedData")]
        public System.Collections.Generic.List<DataScanHostAlertsProductHotfixPatchLocalizationPatchesLocalizedData> PatchesLocalizedData
        {
            get
            {
                return this.patchesLocalizedDataField;
            }
            set
            {
                this.patchesLocalizedDataField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostAlertsProductHotfixPatchLocalizationPatchesLocalizedData
    {

        private string languageField;

        private string titleField;

        private string urlField;

        private string descriptionField;

        /// <summary>
        /// None of the four string properties has an XML attribute, so each maps to a child element
        /// with the property's exact name, such as Language. Text is kept as given, with no check
        /// of the language code or the URL.
        /// </summary>
        public string Language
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

        public string Title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }

        public string Url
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
    }
}
