namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the Processors information
    /// </summary>
    public class ProcessorsModel
    {
        /// <summary>
        /// Name 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Vendor 
        /// </summary>       
        public string Vendor { get; set; }

        /// <summary>
        /// Speed 
        /// </summary>
        public string Speed { get; set; }
    }
}
