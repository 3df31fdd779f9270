/*
 * Represents one storage device from scan XML for XmlSerializer, with every value an attribute
 * named after its property. Text fields pass through unchanged. MediaType, PartitionsCount and
 * Size must parse as 32-bit integers, or deserialization fails.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostStorageDevicesStorageDevice
    {

        private string nameField;

        private string descriptionField;

        private string manufacturerField;

        /// <summary>
        /// InterfaceType is free text, unlike the integer MediaType that follows.
        /// </summary>
        private string interfaceTypeField;

        /// <summary>
        /// MediaType is a bare integer code, and the class defines no mapping for its values; a
        /// missing attribute reads as 0.
        /// </summary>
        private int mediaTypeField;

        private int partitionsCountField;

        private string mountedPartitionsField;

        private int sizeField;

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
        public int MediaType
        {
            get
            {
                return this.mediaTypeField;
            }
            set
            {
                this.mediaTypeField = value;
            }
        }

        /// <summary>
        /// PartitionsCount is not cross-checked against MountedPartitions, so the two can disagree.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PartitionsCount
        {
            get
            {
                return this.partitionsCountField;
            }
            set
            {
                this.partitionsCountField = value;
            }
        }

        /// <summary>
        /// MountedPartitions is a single string attribute, not a list, so any separator inside it
        /// is left for consumers to split.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MountedPartitions
        {
            get
            {
                return this.mountedPartitionsField;
            }
            set
            {
                this.mountedPartitionsField = value;
            }
        }

        /// <summary>
        /// Size is an int, so a value above 2147483647, for instance 3000000000, throws during
        /// deserialization; this class defines no unit for it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Size
        {
            get
            {
                return this.sizeField;
            }
            set
            {
                this.sizeField = value;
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
