/*
 * Holds the installed and missing patch series for the install chart; both lists start empty.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    [ExcludeFromCodeCoverage]
    public class PatchInstallChartModel
    {
        public List<double[]> PatchInstallData = new List<double[]>();
        public List<double[]> PatchMissingData = new List<double[]>();
    }
}
