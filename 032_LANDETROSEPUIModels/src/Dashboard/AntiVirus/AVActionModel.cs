/*
 * Carries the KaspId, threat status list type and device name for one antivirus action.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    public class AVActionModel : BaseReturnModel
    {
        public string KaspId { get; set; }
        public ThreatStatusEnumModel KaspListType{ get; set; }
        public string DeviceName { get; set; }
    }
}
