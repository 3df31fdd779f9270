/*
 * Report card settings for per-device hardware usage, adding a device category and an access
 * control type; the copy constructor carries over neither.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public class HardwareDeviceUsageByDeviceInfoModel : ReportCardInfoModel
    {
        public HardwareDeviceUsageByDeviceInfoModel()
        {
        }

        public HardwareDeviceUsageByDeviceInfoModel(ReportCardInfoModel model)
            : base(model)
        {
        }

        public DeviceCategory DeviceCategory { get; set; }

        public AccessControlType AccessControlType { get; set; }
    }
}
