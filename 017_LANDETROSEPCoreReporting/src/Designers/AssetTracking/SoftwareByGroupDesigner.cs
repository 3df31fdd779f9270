/*
 * Builds the software-by-group report. Generate sets the caption's group names from the
 * GroupsReportFilters, fetches per-group asset data from AssetByGroupReportGenerator, and adds
 * each device's software rows, tagged with the group key, through AssetRows.AddSoftware. The
 * filled model is then bound and rendered, and generator or rendering failures are logged and
 * rethrown.
 */
#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Base.Designers;
    using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data;

    /// <summary>
    /// The software installed on the devices of the selected groups: one row per device and application.
    /// </summary>
    public class SoftwareByGroupDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "SoftwareByGroupDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource SoftwareByGroupBindSource;

        public SoftwareByGroupDesigner()
        {
            InitializeComponent();
        }

        public SoftwareByGroupDesigner(ReportConfigData configData)
            : base(new SoftwareByGroupModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as SoftwareByGroupModel;
            var filter = ConfigData.ReportFilters as GroupsReportFilters;
            // A null filter, a null group list or an empty one all fall back to GetGroupNames();
            // otherwise the chosen groups go to EvaluateGroupNames.
            model.GroupNames = filter == null || filter.Groups == null || filter.Groups.Count == 0
                ? GetGroupNames()
                : EvaluateGroupNames(filter.Groups.ToList());

            Dictionary<string, List<AssetTrackingInfo>> data;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                // Unlike the by-device reports, this report uses the by-group generator.
                data = new AssetByGroupReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetByGroup Generator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // A null result counts as empty and gives a table with no rows.
            foreach (var group in data ?? new Dictionary<string, List<AssetTrackingInfo>>())
            {
                // group.Key becomes each row's group, so a device found in two groups contributes
                // its software once per group.
                foreach (var info in group.Value)
                    AssetRows.AddSoftware(this, model.SoftwareGroupTableData, info, group.Key);
            }

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // The model must be bound before GenerateReport renders.
                SoftwareByGroupBindSource.DataSource = model;
                return GenerateReport("Software By Group");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Same columns as the by-device table, with an extra leading "Group" column bound to
        /// Group.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SoftwareByGroupBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.SoftwareByGroupBindSource.DataSource = typeof(SoftwareByGroupModel);
            this.Bands.Add(TableLayout.Caption(this.SoftwareByGroupBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.SoftwareByGroupBindSource, "SoftwareGroupTableData", 0,
                "Group", "Group", "Device", "DeviceName", "Category", "Category", "Application", "ApplicationName", "Version", "Version", "Publisher", "Publisher"));
        }
    }
}

#pragma warning restore 1591
