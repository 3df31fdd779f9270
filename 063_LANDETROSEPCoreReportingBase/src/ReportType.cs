using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Lists the different types of available reports
    /// </summary>
    [DataContract]
    public enum ReportType
    {
        /// <summary>
        /// None report type, used for initializing report type
        /// </summary>
        [EnumMember]
        None = 0,

        /// <summary>
        /// New devices active / inactive
        /// </summary>
        [EnumMember]
        New = 1,

        /// <summary>
        /// Network patch status report
        /// </summary>
        [EnumMember]
        NetworkPatchStatus = 2,

        /// <summary>
        /// Installed updates by given severity
        /// </summary>
        [EnumMember]
        InstalledUpdatesBySeverity = 3,

        /// <summary>
        /// Missing updates by given severity
        /// </summary>
        [EnumMember]
        MissingUpdatesBySeverity = 4,

        /// <summary>
        /// Installed updates by device
        /// </summary>
        [EnumMember]
        InstalledUpdatesByDevice = 5,

        /// <summary>
        /// Missing updates by device
        /// </summary>
        [EnumMember]
        MissingUpdatesByDevice = 6,

        /// <summary>
        /// Group patch report summary
        /// </summary>
        [EnumMember]
        GroupPatchReportSummary = 7,

        /// <summary>
        /// Group patch report detailed
        /// </summary>
        [EnumMember]
        GroupPatchReportDetailed = 8,

        /// <summary>
        /// Hardware by group report
        /// </summary>
        [EnumMember]
        HardwareByGroup = 9,

        /// <summary>
        /// Software by group report
        /// </summary>
        [EnumMember]
        SoftwareByGroup = 10,

        /// <summary>
        /// Hardware by device report
        /// </summary>
        [EnumMember]
        HardwareByDevice = 11,

        /// <summary>
        /// Software by device report
        /// </summary>
        [EnumMember]
        SoftwareByDevice = 12,

        /// <summary>
        /// Hardware by category report
        /// </summary>
        [EnumMember]
        HardwareByCategory = 13,

        /// <summary>
        /// Software by category report
        /// </summary>
        [EnumMember]
        SoftwareByCategory = 14,

        /// <summary>
        /// Computer Summary report
        /// </summary>
        [EnumMember]
        ComputerSummary = 15,

        /// <summary>
        /// Last scan date report
        /// </summary>
        [EnumMember]
        LastScanDate = 16,

        /// <summary>
        /// Device malware report
        /// </summary>
        [EnumMember]
        DeviceMalware = 17,

        /// <summary>
        /// Detected malware report
        /// </summary>
        [EnumMember]
        DetectedMalware = 18,

        /// <summary>
        /// Malware report
        /// </summary>
        [EnumMember]
        Malware = 19,

        /// <summary>
        /// HardwareDeviceUsageSummary report
        /// </summary>
        [EnumMember]
        HardwareDeviceUsageSummary = 20,

        /// <summary>
        /// AllHardwareDevicesByDevice report
        /// </summary>
        [EnumMember]
        AllHardwareDevicesByDevice = 21,

        /// <summary>
        /// HardwareDeviceInGroup report
        /// </summary>
        [EnumMember]
        HardwareDeviceInGroup = 23,

        /// <summary>
        /// HardwareDeviceUsageInDevice report
        /// </summary>
        [EnumMember]
        HardwareDeviceUsageInDevice = 24,

        /// <summary>
        /// AllHardwareDevicesByGroup report
        /// </summary>
        [EnumMember]
        AllHardwareDevicesByGroup = 25,

        /// <summary>
        /// EPCDetailedReport Report
        /// </summary>
        [EnumMember]
        EPCDetailedReport = 26,

        /// <summary>
        /// Encryption status according to the selected devices
        /// </summary>
        [EnumMember]
        EncryptionAlertsByDevice = 27,

        /// <summary>
        /// Encryption is not applied or failed on devices assigned to selected group
        /// </summary>
        [EnumMember]
        EncryptionAlertsAttachedToGroup = 28,

        /// <summary>
        /// A report type defined in the report extension file (ReportingSettings.ReportExtensionFileName)
        /// </summary>
        [EnumMember]
        CreateCustomReport = 29
    }
}
