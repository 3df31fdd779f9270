using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model for a third party antivirus type
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ThirdPartyAntivirusModel
    {
        /// <summary>
        /// The product name of this antivirus
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// If this product should be removed prior to installation of this antivirus
        /// </summary>
        public bool Remove { get; set; }

        /// <summary>
        /// The vendor name of this antivirus
        /// </summary>
        public string VendorName { get; set; }
    }
}
