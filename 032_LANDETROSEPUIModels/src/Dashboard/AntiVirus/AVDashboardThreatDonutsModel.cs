/*
 * Pairs a severity donut with a status donut for the antivirus dashboard, both created up front so
 * neither is null.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class AVDashboardThreatDonutsModel : BaseReturnModel
    {
        public ThreatSeverityDonutModel SeverityDonut = new ThreatSeverityDonutModel();
        public ThreatStatusDonutModel StatusDonut = new ThreatStatusDonutModel();
    }
}
