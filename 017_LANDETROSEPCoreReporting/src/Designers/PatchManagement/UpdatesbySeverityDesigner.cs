/*
 * Builds the installed or missing updates report by severity for groups, with one row per group,
 * device and patch plus a count of rows per severity. Generate runs
 * PatchesBySeverityReportGenerator and sets the date range and group caption from the filters. It
 * adds a detail row for each patch under each key, then groups those rows by severity. The filled
 * model is bound to the source that InitializeComponent wired to a caption and two tables. Errors
 * are logged and rethrown.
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
    /// Installed or missing updates by severity, in the selected groups: one row per device and patch,
    /// and the count of patches per severity.
    /// </summary>
    public class UpdatesbySeverityDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "UpdatesbySeverityDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource UpdatesbySeverityBindingSource;

        public UpdatesbySeverityDesigner()
        {
            InitializeComponent();
        }

        public UpdatesbySeverityDesigner(ReportConfigData configData)
            : base(new UpdatesbySeverityModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as UpdatesbySeverityModel;
            Dictionary<string, List<PatchInfo>> devices;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                devices = new PatchesBySeverityReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("PatchesBySeverity Generator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // Both dates are read through Value, so the filters must carry a from and a to date.
            model.FoundDateFrom = ConfigData.ReportFilters.FromDate.Value;
            model.FoundDateTo = ConfigData.ReportFilters.ToDate.Value;
            // Read with as: a filter of another type, or one with no groups, falls back to
            // GetGroupNames for the caption.
            var filter = ConfigData.ReportFilters as UpdatesBySeverityFilter;
            model.GroupNames = filter == null || filter.Groups == null || filter.Groups.Count == 0
                ? GetGroupNames()
                : EvaluateGroupNames(filter.Groups.ToList());

            // Here the keys are groups, so each row takes Group from the key and Device from the
            // patch's Hostname. One patch on two devices of a group gives two rows.
            foreach (var device in devices)
            {
                device.Value.ForEach(patchInfo => model.DetailPatchTable.Add(new DetailPatchRowModel
                {
                    AffectedDevCount = 1,
                    Application = patchInfo.Application,
                    BulletinId = patchInfo.BulletinID,
                    InstallDate = patchInfo.InstalledDate,
                    Date = patchInfo.Date,
                    Device = patchInfo.Hostname,
                    Group = device.Key,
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
                UpdatesbySeverityBindingSource.DataSource = model;
                // The title follows the report type; any type other than MissingUpdatesBySeverity
                // is titled as installed updates.
                return GenerateReport(ConfigData.GetReportType() == ReportType.MissingUpdatesBySeverity ? "Missing Updates By Severity" : "Installed Updates By Severity");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// The severity counts at level 0 print before the detail table at level 1, which adds a
        /// Group column ahead of Device.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.UpdatesbySeverityBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.UpdatesbySeverityBindingSource.DataSource = typeof(UpdatesbySeverityModel);
            this.Bands.Add(TableLayout.Caption(this.UpdatesbySeverityBindingSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.UpdatesbySeverityBindingSource, "PatchSeverityDonutData", 0, "Severity", "Severity", "Patches", "SeverityValue"));
            this.Bands.Add(TableLayout.Table(this.UpdatesbySeverityBindingSource, "DetailPatchTable", 1,
                "Group", "Group", "Device", "Device", "Patch", "PatchTitle", "Bulletin", "BulletinId", "Severity", "SeverityStr", "Status", "StatusStr", "Installed", "InstallDateStr"));
        }
    }
}

#pragma warning restore 1591
