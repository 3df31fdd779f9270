using System.Xml.Serialization;

namespace LANDETRO.SEP.UI.Models.Misc
{
    /// <summary>
    /// The third-party components the About page lists, read from Settings/ThirdPartyLibraries.xml.
    /// </summary>
    [XmlRoot("ThirdPartyComponents")]
    public class ThirdPartyComponents
    {
    }
}
