/*
 * Counts blocked, quarantined and unprocessed threats for the status donut; each count starts at
 * zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class ThreatStatusDonutModel : BaseReturnModel
    {
        public int TotalBlocked;
        public int TotalQuarantined;
        public int TotalUnprocessed;
    }
}
