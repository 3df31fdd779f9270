using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.AssetTracking
{
    /// <summary>
    /// Software by device; the devices are the base DeviceNames.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SoftwareByDevCardInfoModel : ReportCardInfoModel
    {
    }

    /// <summary>
    /// Software by group; the groups are the base GroupGuids.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SoftwareByGrpCardInfoModel : ReportCardInfoModel
    {
    }
}
