namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the Other devices information
    /// </summary>
    public class OtherDevicesModel
    {
        /// <summary>
        /// Name 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Class
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        /// Vendor 
        /// </summary>     
        public string Vendor { get; set; }

    }
}
