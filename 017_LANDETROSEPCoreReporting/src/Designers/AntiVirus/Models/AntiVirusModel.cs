using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Designers.Shared.Models;
using LANDETRO.SEP.Core.Reporting.Dal;

namespace LANDETRO.SEP.Core.Reporting.Designers.AntiVirus.Models
{
    #region DetailMalware

    /// <summary>
    /// Malware model clasification by Location
    /// </summary>    
    public class DetailMalwareLocationModel
    {
        /// <summary>
        /// Detail malware rows
        /// </summary>
        public List<DetailMalwareRowModel> DetailRows { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        public Location LocationType { get; set; }
    }

    /// <summary>
    /// Malware model clasification by Group
    /// </summary>    
    public class DetailMalwareGroupModel
    {
        /// <summary>
        /// Detail malware rows
        /// </summary>
        public List<DetailMalwareRowModel> DetailRows { get; set; }

        /// <summary>
        /// Group
        /// </summary>
        public string Group { get; set; }
    }


    /// <summary>
    /// One detection shown in a detail table. This row is shared by the location grouping and the
    /// group grouping. DetectionDate is a value type, so a row built without it reads as
    /// DateTime.MinValue rather than null. FileName and Url are plain strings and may be null when
    /// a detection has no file or no address.
    /// </summary>
    public class DetailMalwareRowModel
    {
        /// <summary>
        /// Detail malware rows row device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Detail malware rows row detection date
        /// </summary>
        public DateTime DetectionDate { get; set; }

        /// <summary>
        /// Malware Name
        /// </summary>
        public string MalwareName { get; set; }

        /// <summary>
        /// File name
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Url
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Detail malware rows row severity
        /// </summary>
        public Severity Severity { get; set; }

        /// <summary>
        /// Detail malware rows row location
        /// </summary>
        public Location Location { get; set; }
    }
    #endregion

    #region DetailScan

    /// <summary>
    /// Scan rows for one device group. DetailRows has no initializer and stays null until it is
    /// assigned, so code that reads it must allow for null or assign a list first.
    /// </summary>
    public class DetailScanGroupModel
    {
        /// <summary>
        /// Detail scan rows
        /// </summary>
        public List<DetailScanRowModel> DetailRows { get; set; }

        /// <summary>
        /// Group
        /// </summary>
        public string Group { get; set; }
    }

    /// <summary>
    /// Last scan and last update dates for one device. Both are non-nullable DateTime, so a device
    /// with no recorded scan or update reads as DateTime.MinValue unless the code that fills the
    /// row maps that case itself.
    /// </summary>
    public class DetailScanRowModel
    {
        /// <summary>
        /// Detail scan rows row device name
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Detail scan rows row last scan date
        /// </summary>
        public DateTime LastScan { get; set; }

        /// <summary>
        /// Detail scan rows row last update date
        /// </summary>
        public DateTime LastUpdate { get; set; }
    }

    #endregion

    #region Dashboard reports

    /// <summary>
    /// Malware model
    /// </summary>
    public class MalwareModel : BaseReportModel
    {
        /// <summary>
        /// Malware threat name
        /// </summary>
        public string MalwareThreatName { get; set; }

        /// <summary>
        /// Groupnames (for view)
        /// </summary>
        public string GroupNamesSummary
        {
            // GroupNames has no initializer, so it must be assigned before this getter is read:
            // string.Join throws ArgumentNullException when the list is null. An empty list gives
            // an empty string, and a null entry is joined as an empty item, so ["A", null, "B"]
            // gives "A, , B". The result is rebuilt on every read and is never stored.
            get { return string.Join(", ", this.GroupNames); }
        }

        /// <summary>
        /// Group names (for logic)
        /// </summary>
        public List<string> GroupNames { get; set; }        

        /// <summary>
        /// Found Date From
        /// </summary>
        public DateTime FoundDateFrom { get; set; }

        /// <summary>
        /// Found Date To
        /// </summary>
        public DateTime FoundDateTo { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Malware rows by group
        /// </summary>
        public List<DetailMalwareGroupModel> DetailLocationRows { get; set; }

        /// <summary>
        /// Line model
        /// </summary>
        public List<LineDateValueModel> LineChartModel { get; set; }
    }

    /// <summary>
    /// Detected viruses model
    /// </summary>
    public class DetectedMalwareModel : BaseReportModel
    {
        /// <summary>
        /// Groupnames (for view)
        /// </summary>
        public string GroupNamesSummary
        {
            // Same contract as the other summaries: GroupNames must be assigned first or this
            // throws. For ["Sales", "IT"] it returns "Sales, IT", and an empty list gives an empty
            // string.
            get { return string.Join(", ", this.GroupNames); }
        }

        /// <summary>
        /// Group names (for logic)
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// Found Date From
        /// </summary>
        public DateTime FoundDateFrom { get; set; }

        /// <summary>
        /// Found Date To
        /// </summary>
        public DateTime FoundDateTo { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Malware rows all groups by location
        /// </summary>
        public List<DetailMalwareLocationModel> DetailLocationRows { get; set; }

        /// <summary>
        /// Line model
        /// </summary>
        public List<LineDateValueModel> LineChartModel { get; set; }

        /// <summary>
        /// Donut
        /// </summary>
        public List<DonutItemValueModel> DonutModel { get; set; }
    }

    /// <summary>
    /// DeviceMalware model
    /// </summary>
    public class DeviceMalwareModel : BaseReportModel
    {
        /// <summary>
        /// Groupnames (for view)
        /// </summary>
        public string GroupNamesSummary
        {
            // Same contract as the other summaries: a null GroupNames throws here, and an empty
            // list gives an empty string. The joined text follows the order of the list.
            get { return string.Join(", ", this.GroupNames); }
        }

        /// <summary>
        /// Group names (for logic)
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// Found Date From
        /// </summary>
        public DateTime FoundDateFrom { get; set; }

        /// <summary>
        /// Found Date To
        /// </summary>
        public DateTime FoundDateTo { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Malware rows by group
        /// </summary>
        public List<DetailMalwareGroupModel> DetailLocationRows { get; set; }

        /// <summary>
        /// Line model
        /// </summary>
        public List<LineDateValueModel> LineChartModel { get; set; }

        /// <summary>
        /// Donut
        /// </summary>
        public List<DonutItemValueModel> DonutModel { get; set; }
    }

    /// <summary>
    /// Last scan date model
    /// </summary>
    public class LastScanDateModel : BaseReportModel
    {
        /// <summary>
        /// Scan type
        /// </summary>
        public string ScanType { get; set; }

        /// <summary>
        /// Groupnames (for view)
        /// </summary>
        public string GroupNamesSummary
        {
            // A null GroupNames throws here too. Reading this summary never filters or reorders
            // DetailGroupRows; it only joins the names in their list order.
            get { return string.Join(", ", this.GroupNames); }
        }

        /// <summary>
        /// Group names (for logic)
        /// </summary>
        public List<string> GroupNames { get; set; }

        /// <summary>
        /// Detail scan rows by group
        /// </summary>
        public List<DetailScanGroupModel> DetailGroupRows { get; set; }

    }

    #endregion
}
