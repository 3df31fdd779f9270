/*
 * Holds the customer and case details that are written to XML under an Info root element. The two
 * XmlIgnore properties hold form state in memory only and never appear in the XML.
 */
using System.Xml.Serialization;

namespace TroubleShooter.UI
{
    [XmlRoot("Info")]
    [System.Serializable]
    public class CustomerData
    {
        [XmlIgnore]
        public bool IsExistingCase { get; set; }
        [XmlIgnore]
        public int SelectedCountryIndex { get; set; }        
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Company { get; set; }
        public string Problem { get; set; }
        public string ProductID { get; set; }
        public string CaseNumber { get; set; }
        public string Language { get; set; }
        public string Country { get; set; }
    }
}
