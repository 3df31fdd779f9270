/*
 * Builds the installed or missing updates report for devices, with one row per device and patch
 * plus a count of rows per severity. Generate runs PatchesByDeviceReportGenerator and sets the
 * date range and device names from the filters. It adds a detail row for each patch of each
 * device, then groups those rows by severity. The filled model is bound to the source that
 * InitializeComponent wired to a caption and two tables. Errors are logged and rethrown.
 */
#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Base.Designers;
    using LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models;
    using LANDETRO.SEP.Core.Reporting.Generators;
    using LANDETRO.SEP.Store.Base;

    /// <summary>
    /// Installed or missing updates of the selected devices: one row per device and patch, and the
    /// count of patches per severity.
    /// </summary>
    public class UpdatesbyDeviceDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "UpdatesbyDeviceDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource UpdatesbyDeviceBindingSource;

        public UpdatesbyDeviceDesigner()
        {
            InitializeComponent();
        }

        public UpdatesbyDeviceDesigner(ReportConfigData configData)
            : base(new UpdatesbyDeviceModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as UpdatesbyDeviceModel;
            Dictionary<string, List<PatchInfo>> devices;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                // The result is keyed by device name, and each value lists that device's patches.
                devices = new PatchesByDeviceReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("PatchesByDevice Generator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // Both dates are read through Value, so the filters must carry a from and a to date.
            model.FoundDateFrom = ConfigData.ReportFilters.FromDate.Value;
            model.FoundDateTo = ConfigData.ReportFilters.ToDate.Value;
            // Explicitly selected host names take precedence; with none, the devices returned by
            // the generator are listed.
            model.DeviceNames = ConfigData.ReportFilters.DeviceHostNames != null && ConfigData.ReportFilters.DeviceHostNames.Count > 0
                ? ConfigData.ReportFilters.DeviceHostNames.ToList()
                : devices.Keys.ToList();

            // Each patch of each device becomes its own row, with the dictionary key as Device and
            // AffectedDevCount 1. A patch found on three devices therefore gives three rows.
            foreach (var device in devices)
            {
                device.Value.ForEach(patchInfo => model.DetailPatchTable.Add(new DetailPatchRowModel
                {
                    AffectedDevCount = 1,
                    Application = patchInfo.Application,
                    BulletinId = patchInfo.BulletinID,
                    InstallDate = patchInfo.InstalledDate,
                    Date = patchInfo.Date,
                    Device = device.Key,
                    PatchTitle = patchInfo.Title,
                    Severity = patchInfo.Impact,
                    Status = patchInfo.Status
                }));
            }

            // Counts rows, not distinct patches, per severity text: rows High, High, Low give High
            // 2 and Low 1. It runs after the loop so every row is included.
            model.PatchSeverityDonutData = model.DetailPatchTable
                .GroupBy(row => row.SeverityStr)
                .Select(severity => new PatchSeverityDonutModel { Severity = severity.Key, SeverityValue = severity.Count() })
                .ToList();

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                UpdatesbyDeviceBindingSource.DataSource = model;
                // The title follows the report type; any type other than MissingUpdatesByDevice is
                // titled as installed updates.
                return GenerateReport(ConfigData.GetReportType() == ReportType.MissingUpdatesByDevice ? "Missing Updates By Device" : "Installed Updates By Device");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Level 0 puts the severity counts before the detail table at level 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.UpdatesbyDeviceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.UpdatesbyDeviceBindingSource.DataSource = typeof(UpdatesbyDeviceModel);
            this.Bands.Add(TableLayout.Caption(this.UpdatesbyDeviceBindingSource, "DevicesHeader", "Device(s):", "DeviceNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.UpdatesbyDeviceBindingSource, "PatchSeverityDonutData", 0, "Severity", "Severity", "Patches", "SeverityValue"));
            this.Bands.Add(TableLayout.Table(this.UpdatesbyDeviceBindingSource, "DetailPatchTable", 1,
                "Device", "Device", "Patch", "PatchTitle", "Bulletin", "BulletinId", "Severity", "SeverityStr", "Status", "StatusStr", "Installed", "InstallDateStr"));
        }
    }
}

#pragma warning restore 1591
