/*
 * Report type values start at 2, not 0, and count up to AllHardwareDevicesByDevice at 21, so 22 is
 * unused. No member is 0, so default(ReportTypeModel) has no name.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum ReportTypeModel
    {
        NetworkPatchStatus = 2,
        InstalledUpdatesBySeverity,
        MissingUpdatesBySeverity,
        InstalledUpdatesByDevice,
        MissingUpdatesByDevice,
        GroupPatchReportSummary,
        GroupPatchReportDetailed,
        HardwareByGroup,
        SoftwareByGroup,
        HardwareByDevice,
        SoftwareByDevice,
        HardwareByCategory,
        SoftwareByCategory,
        ComputerSummary,
        LastScanDate,
        DeviceMalware,
        DetectedMalware,
        Malware,
        HardwareDeviceUsageSummary,
        AllHardwareDevicesByDevice,
        /// <summary>
        /// These last six members have explicit numbers, 23 to 28, so adding or removing a member
        /// above does not change them.
        /// </summary>
        HardwareDeviceUsageByGroup = 23,
        HardwareDeviceUsageByDevice = 24,
        AllHardwareDevicesByGroup = 25,
        EPCDetailedReport = 26,
        EncryptionAlertsByDevice = 27,
        EncryptionAlertsAttachedToGroup = 28
    }
}
