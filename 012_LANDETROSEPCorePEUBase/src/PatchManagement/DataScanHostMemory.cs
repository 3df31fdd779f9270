/*
 * Holds a scanned host's memory figures as four integer attributes for XmlSerializer. The class
 * computes nothing, so it does not enforce that a free amount stays at or below its total.
 */
namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class DataScanHostMemory
    {

        private int physicalMemoryField;

        private int freePhysicalMemoryField;

        private int virtualMemoryField;

        private int freeVirtualMemoryField;

        /// <summary>
        /// Each value is an int, so an attribute above 2147483647, for example 3000000000, fails to
        /// parse and stops deserialization of the whole document; a missing attribute reads as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PhysicalMemory
        {
            get
            {
                return this.physicalMemoryField;
            }
            set
            {
                this.physicalMemoryField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int FreePhysicalMemory
        {
            get
            {
                return this.freePhysicalMemoryField;
            }
            set
            {
                this.freePhysicalMemoryField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int VirtualMemory
        {
            get
            {
                return this.virtualMemoryField;
            }
            set
            {
                this.virtualMemoryField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int FreeVirtualMemory
        {
            get
            {
                return this.freeVirtualMemoryField;
            }
            set
            {
                this.freeVirtualMemoryField = value;
            }
        }
    }
}
