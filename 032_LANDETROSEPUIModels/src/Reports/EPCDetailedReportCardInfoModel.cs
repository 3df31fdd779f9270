/*
 * Report card settings with their own device name list, created empty so it is never null after
 * construction.
 */
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Reports
{
    public class EPCDetailedReportCardInfoModel : ReportCardInfoModel
    {
        public List<string> DeviceNames { get; set; } = new List<string>();
    }
}
