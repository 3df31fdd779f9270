/*
 * Carries a group's antivirus scanning settings: automatic and scheduled scans, which devices or
 * targets to scan, process priority, missed-scan handling and USB scanning. Every member is an
 * auto-property, so nothing checks that related fields agree.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class AVScanningsSettingsModel
    {
        public bool AutoScan { get; set; }
        public ScanType AutoScanType { get; set; }
        public bool ScanAllDevices { get; set; }
        /// <summary>
        /// Null until set, and nothing ties it to ScanAllDevices.
        /// </summary>
        public string[] DeviceNamesToScan { get; set; }
        public ScanTargets CustomScanTargets { get; set; }
        public ScanFrequency ScheduleScanFreq { get; set; }
        /// <summary>
        /// Both schedule values are full DateTime values, each holding a date and a time.
        /// </summary>
        public DateTime ScheduleScanTime { get; set; }
        public DateTime ScheduleScanStartingOn { get; set; }
        public Priority ScanProcessPriority { get; set; }
        public bool WakeDeviceOnScheduleScan { get; set; }
        public bool ExcludeLowThreatsFromDetection { get; set; }
        public ActionOnSkippedScheduleScan ActionOnMissedScheduleScan { get; set; }
        public int QuickScanMinsAfterStartup { get; set; }
        public bool USBScan { get; set; }
        public USBScanType USBScanningType { get; set; }
    }
}
