using System.ComponentModel;


namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the software by category information required for the table on Software by category / software by group report
    /// </summary>
    public class SoftwareTableRowModel
    {
        /// <summary>
        /// Group that the device belongs to
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Software category
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// device name
        /// </summary>        
        public string DeviceName { get; set; }
        
        /// <summary>
        /// application name
        /// </summary>
        public string ApplicationName { get; set; }

        /// <summary>
        /// software version
        /// </summary> 
        public string Version { get; set; }
        
        /// <summary>
        /// software publisher
        /// </summary>
        public string Publisher { get; set; }
    }
}
