/*
 * Captures a scanned host's motherboard and BIOS details for XmlSerializer as ten string
 * attributes on a single element, each named after its property. No value is parsed, so versions,
 * dates and serial numbers pass through as the exact text the scan produced. Any attribute absent
 * from the XML stays null, and readers must allow for that on every property.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostMotherboard
    {

        private string boardProductNameField;

        private string boardManufacturerField;

        private string boardVersionField;

        private string biosVendorField;

        private string biosVersionField;

        private string biosReleaseDateField;

        private string descriptionField;

        private string serialNumberField;

        private string biosNameField;

        private string biosSerialNumberField;

        /// <summary>
        /// Attribute names are case-sensitive, so BoardProductName must match exactly; an attribute
        /// with other casing is ignored rather than bound.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BoardProductName
        {
            get
            {
                return this.boardProductNameField;
            }
            set
            {
                this.boardProductNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BoardManufacturer
        {
            get
            {
                return this.boardManufacturerField;
            }
            set
            {
                this.boardManufacturerField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BoardVersion
        {
            get
            {
                return this.boardVersionField;
            }
            set
            {
                this.boardVersionField = value;
            }
        }

        /// <summary>
        /// The BIOS values sit as attributes on the same element as the board values, not in a
        /// nested element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BiosVendor
        {
            get
            {
                return this.biosVendorField;
            }
            set
            {
                this.biosVendorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BiosVersion
        {
            get
            {
                return this.biosVersionField;
            }
            set
            {
                this.biosVersionField = value;
            }
        }

        /// <summary>
        /// Kept as a string, so the release date is never converted to DateTime and no date format
        /// is required or checked.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BiosReleaseDate
        {
            get
            {
                return this.biosReleaseDateField;
            }
            set
            {
                this.biosReleaseDateField = value;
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

        /// <summary>
        /// SerialNumber belongs to the board, while BiosSerialNumber below is a separate attribute;
        /// both may be present, and neither is checked against the other.
        /// </summary>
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BiosName
        {
            get
            {
                return this.biosNameField;
            }
            set
            {
                this.biosNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BiosSerialNumber
        {
            get
            {
                return this.biosSerialNumberField;
            }
            set
            {
                this.biosSerialNumberField = value;
            }
        }
    }
}
