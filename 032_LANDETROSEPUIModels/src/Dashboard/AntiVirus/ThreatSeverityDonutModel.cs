/*
 * Counts critical, low and medium threats for the severity donut; each count starts at zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class ThreatSeverityDonutModel : BaseReturnModel
    {
        public int TotalCritical;
        public int TotalLow;
        public int TotalMedium;
    }
}
