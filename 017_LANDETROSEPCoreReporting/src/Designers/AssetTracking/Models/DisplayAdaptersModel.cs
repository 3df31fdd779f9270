namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required for the Display adapter information
    /// </summary>
    public class DisplayAdaptersModel
    {
        /// <summary>
        /// Name 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Vendor 
        /// </summary>
        public string Vendor { get; set; }
    }
}
