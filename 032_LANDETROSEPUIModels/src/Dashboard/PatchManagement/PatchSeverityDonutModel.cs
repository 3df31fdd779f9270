/*
 * Counts patches per severity, from critical to undefined, for the severity donut; every count
 * starts at zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement
{
    [ExcludeFromCodeCoverage]
    public class PatchSeverityDonutModel
    {
        public int TotalCritical;
        public int TotalImportant;
        public int TotalLow;
        public int TotalModerate;
        public int TotalUndefined;
    }
}
