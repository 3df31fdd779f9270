/*
 * Report model for updates by device: device names, a found-date range, detail patch rows and
 * severity donut data. The constructor creates both lists empty but leaves DeviceNames null.
 */
using System.Collections.Generic;
using System.Linq;
using System;
namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models
{
    public class UpdatesbyDeviceModel : BaseReportModel
    {
        public UpdatesbyDeviceModel()
        {
            DetailPatchTable = new List<DetailPatchRowModel>();
            PatchSeverityDonutData = new List<PatchSeverityDonutModel>();
        }

        public string DeviceNamesSummary
        {
            get
            {
                // Throws ArgumentNullException while DeviceNames is null; otherwise joins with a
                // bare comma, e.g. ["PC1","PC2"] gives "PC1,PC2".
                return string.Join(",", DeviceNames);
            }
        }

        public List<string> DeviceNames { get; set; }
        public DateTime FoundDateFrom { get; set; }
        public DateTime FoundDateTo { get; set; }

        public List<DetailPatchRowModel> DetailPatchTable { get; set; }
        public List<PatchSeverityDonutModel> PatchSeverityDonutData { get; set; }
    }
}
