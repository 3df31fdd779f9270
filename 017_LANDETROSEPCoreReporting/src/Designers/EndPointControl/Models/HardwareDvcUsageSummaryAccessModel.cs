/*
 * Aggregated row giving how many accesses one user made for one device category, with the category
 * held as text.
 */
namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public class HardwareDvcUsageSummaryAccessModel
    {

        #region :: Props ::

        public string UserName { get; set; }
        public string DeviceCategory { get; set; }
        public int Count { get; set; }
        #endregion

    }
}
