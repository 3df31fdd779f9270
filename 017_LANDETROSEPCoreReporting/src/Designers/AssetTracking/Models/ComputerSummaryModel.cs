using System.Collections.Generic;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models
{
    /// <summary>
    /// Contains all the information required to generate the Computer Summary Report
    /// </summary>
    public class ComputerSummaryModel : BaseReportModel
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public ComputerSummaryModel()
        {
            // The row list starts empty so the report builder can add rows without a null check.
            // GroupNames is not set here and stays null until a caller assigns it.
            ComputerSummaryRowData = new List<ComputerSummaryTableModel>();
        }

        /// <summary>
        /// Group name
        /// </summary>
        public string GroupNamesSummary
        {
            // The summary is built each time it is read, so it always reflects the current
            // contents of GroupNames.
            get
            {
                // Names are joined with a bare comma and no space, so ["North", "South"] gives
                // "North,South". An empty list gives an empty string, and a null entry adds
                // nothing between its commas. GroupNames must be assigned first, because
                // string.Join throws ArgumentNullException when it is given a null list.
                return string.Join(",", GroupNames);
            }
        }

        /// <summary>
        /// List of the groups
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// List of the computers resulted in the applied filter
        /// </summary>
        public List<ComputerSummaryTableModel> ComputerSummaryRowData { get; set; }
    }

    /// <summary>
    /// Contains all the information required for the table from the computer summary report
    /// </summary>
    public class ComputerSummaryTableModel
    {
        /// <summary>
        /// Group name
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Device hostname
        /// </summary>        
        public string Hostname { get; set; }

        /// <summary>
        /// IP addresses
        /// </summary>      
        public string IP { get; set; }

        /// <summary>
        /// System procesors
        /// </summary>       
        public string Processor { get; set; }

        /// <summary>
        /// Ram and Virtual memory of the device
        /// </summary>       
        public string RAM { get; set; }

        /// <summary>
        /// Operating System present on the system
        /// </summary>     
        public string OperatingSystem { get; set; }
        
        /// <summary>
        /// Operating System bitness
        /// </summary>      
        public string Bitness { get; set; }
        
        /// <summary>
        /// Available disk space 
        /// </summary>        
        public string SystemDiskSpace { get; set; }
        
        /// <summary>
        /// System disk usage in %
        /// </summary>
        public string SystemDiskSpaceUsage { get; set; }

        /// <summary>
        /// The total space of the Drives 
        /// </summary>  
        public string TotalSpace { get; set; }
    }
}
