using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.AntiVirus
{
    // Last scan date with group break-down
    [ExcludeFromCodeCoverage]
    public class LastScanDateInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// Copies the base settings. ScanType keeps its default, QuickScan.
        /// </summary>
        public LastScanDateInfoModel(ReportCardInfoModel model)
            : base(model)
        {
        }

        public LastScanDateInfoModel()
        {
        }

        public ScanTypeModel ScanType { get; set; }
    }

    // Devices with malware
    [ExcludeFromCodeCoverage]
    public class DeviceMalwareInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// Copies the base settings. LocationType keeps its default, All.
        /// </summary>
        public DeviceMalwareInfoModel(ReportCardInfoModel model)
            : base(model)
        {
        }

        public DeviceMalwareInfoModel()
        {
        }

        public LocationTypeModel LocationType { get; set; }
    }

    // Detected malware
    [ExcludeFromCodeCoverage]
    public class DetectedMalwareInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// Copies the base settings. LocationType keeps its default, All.
        /// </summary>
        public DetectedMalwareInfoModel(ReportCardInfoModel model)
            : base(model)
        {
        }

        public DetectedMalwareInfoModel()
        {
        }

        public LocationTypeModel LocationType { get; set; }
    }

    // Malware details of one threat
    [ExcludeFromCodeCoverage]
    public class MalwareInfoModel : ReportCardInfoModel
    {
        /// <summary>
        /// Copies the base settings. LocationType and ThreatName keep their defaults.
        /// </summary>
        public MalwareInfoModel(ReportCardInfoModel model)
            : base(model)
        {
        }

        public MalwareInfoModel()
        {
        }

        public LocationTypeModel LocationType { get; set; }
        public string ThreatName { get; set; }
    }
}
