/*
 * Plain properties for a report's name, type, generation time and footer.
 */
using System;

namespace LANDETRO.SEP.Core.Reporting.Designers
{
    public class BaseReportModel :BaseModel
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public DateTime GeneratedOn { get; set; }
        public string Footer { get; set; }
    }
}
