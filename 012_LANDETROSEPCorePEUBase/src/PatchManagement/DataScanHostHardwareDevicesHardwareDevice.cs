/*
 * Maps one hardware-device record from scan XML for XmlSerializer, with every value carried as an
 * attribute named after its property. String values are kept exactly as given. The single integer,
 * WhiteStatus, must parse as a 32-bit number or deserialization fails.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostHardwareDevicesHardwareDevice
    {

        private string nameField;

        private string descriptionField;

        private string manufacturerField;

        private string classGuidField;

        private int whiteStatusField;

        private string vendorField;

        private string serialNumberField;

        /// <summary>
        /// An XmlAttribute with no name uses the property name, so the XML must say Name, not name;
        /// an attribute with other casing is ignored, and an absent one leaves the string null.
        /// </summary>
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

        /// <summary>
        /// ClassGuid is held as a string, so it is neither parsed nor checked as a GUID, and two
        /// spellings of the same GUID compare as different.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ClassGuid
        {
            get
            {
                return this.classGuidField;
            }
            set
            {
                this.classGuidField = value;
            }
        }

        /// <summary>
        /// An absent WhiteStatus attribute leaves 0, which cannot be told apart from an explicit 0;
        /// non-numeric text such as "yes" makes deserialization throw.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int WhiteStatus
        {
            get
            {
                return this.whiteStatusField;
            }
            set
            {
                this.whiteStatusField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Vendor
        {
            get
            {
                return this.vendorField;
            }
            set
            {
                this.vendorField = value;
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
}
