using LANDETRO.SEP.UI.Localization;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus.Page
{
    /// <summary>
    /// Model which represent an Threat card page
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ThreatCardPageModel : LocalizableModel
    {
        /// <summary>
        /// Name of the device 
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Date of threat information
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Status of the threat
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Severity of Threat.
        /// </summary>
        public string Severity { get; set; }
        /// <summary>
        /// Name of the file
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Location of the file on device
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Datetime of first occurance
        /// </summary>
        public string FirstOccurance { get; set; }

        /// <summary>
        /// Datetime of last occurance
        /// </summary>
        public string LastOccurance { get; set; }

        /// <summary>
        /// Website URL where threat was detected
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// Description of threat information
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Actual name of threat
        /// </summary>
        public string ThreatName { get; set; }

        #region Localized Strings 

        /// <summary>
        /// Card overlay Header data
        /// </summary>
        public CardOverlayHeaderViewModel Header = new CardOverlayHeaderViewModel("fa fa-bug", "Loading threat information...");

        /// <summary>
        /// String for "General" section
        /// </summary>
        public string General { get; set; }

        /// <summary>
        /// String for Infected Device section
        /// </summary>
        public string InfectedDevices { get; set; }

        /// <summary>
        /// String for Filter button
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// String for OperatingSystems filter
        /// </summary>
        public string OperatingSystems { get; set; }

        /// <summary>
        /// String for All filter
        /// </summary>
        public string All { get; set; }

        /// <summary>
        /// String for Manufacturer filter
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// String for Security updates
        /// </summary>
        public string SecurtyUpdate { get; set; }

        /// <summary>
        /// String for Non Security updates
        /// </summary>
        public string NonSecurityUpdate { get; set; }

        /// <summary>
        /// String for Service Pack
        /// </summary>
        public string ServicePack { get; set; }

        /// <summary>
        /// String for Search
        /// </summary>
        public string Search { get; set; }

        /// <summary>
        /// String for Quarantined
        /// </summary>
        public string Quarantined { get; set; }

        /// <summary>
        /// String for Unprocessed
        /// </summary>
        public string Unprocessed { get; set; }

        /// <summary>
        /// String for Blocked
        /// </summary>
        public string Blocked { get; set; }

        /// <summary>
        /// Clear filter
        /// </summary>
        public string ClearFilters { get; set; }

        /// <summary>
        /// Period of scan
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// Display text for Group
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Display text fro select a group
        /// </summary>
        public string SelectGroupDot { get; set; }

        /// <summary>
        /// Display text for Low severity
        /// </summary>
        public string Low { get; set; }

        /// <summary>
        /// Display text medium severity
        /// </summary>
        public string Medium { get; set; }

        /// <summary>
        /// Display text for High severity
        /// </summary>
        public string High { get; set; }

        /// <summary>
        /// Display text for Critical severity
        /// </summary>
        public string Critical { get; set; }
        #endregion
    }
}
