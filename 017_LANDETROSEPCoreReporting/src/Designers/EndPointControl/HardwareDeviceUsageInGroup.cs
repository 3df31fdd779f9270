/*
 * Builds the report of accesses to one device category across groups, with one row per alert
 * tagged with its group. Generate runs HardwareUsageInGroupGenerator and takes the group names and
 * category from the report filters. It then turns each keyed alert list into rows and binds the
 * filled model to the source that InitializeComponent wired to two captions and a table. Errors
 * from the generator or from the final step are logged and rethrown.
 */
#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Base.Designers;
    using LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models;
    using LANDETRO.SEP.Core.Reporting.Generators.EndPointControl;
    using LANDETRO.SEP.Store.Base.Data.EndpointControl;

    /// <summary>
    /// Accesses to one device category in the selected groups, one row per alert.
    /// </summary>
    public class HardwareDeviceUsageInGroup : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "HardwareDeviceUsageInGroup";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource HardwareDeviceUsageInGroupBindSource;

        public HardwareDeviceUsageInGroup()
        {
            InitializeComponent();
        }

        public HardwareDeviceUsageInGroup(ReportConfigData configData)
            : base(new HardwareDveusageInGrpModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as HardwareDveusageInGrpModel;
            HardwareUsageInGroupGenerator generator;
            Dictionary<string, List<DeviceAccessAlert>> reportData;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                generator = new HardwareUsageInGroupGenerator(ConfigData);
                reportData = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("HardwareUsageInGroupGenerator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // The filters are read as HardwareUsageInGroupFilter to reach the selected groups and
            // device category.
            var filter = ConfigData.ReportFilters as LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.HardwareUsageInGroupFilter;
            // With no groups selected, GetGroupNames fills the caption; otherwise
            // EvaluateGroupNames receives the selected groups.
            model.GroupNames = filter.Groups == null || filter.Groups.Count == 0 ? GetGroupNames() : EvaluateGroupNames(filter.Groups.ToList());
            model.DeviceCategory = filter.DeviceCategory;
            // Unlike the device reports, the key is kept: each alert becomes a row carrying its
            // list's key as GroupName, so {Sales:[a1,a2]} gives two rows named Sales. The status
            // is stored as the enum value, not as text, and a null result gives no rows.
            model.HardwareDveusageInGrpRowData = (reportData ?? new Dictionary<string, List<DeviceAccessAlert>>())
                .SelectMany(group => group.Value.Select(alert => new HardwareDveusageInGrpTableModel
                {
                    GroupName = group.Key,
                    Date = alert.Date.ToLocalTime(),
                    MachineName = alert.ComputerName,
                    User = alert.UserName,
                    AccessStatus = alert.Status
                }))
                .ToList();

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // Points the bands bound in InitializeComponent at the filled model instead of its
                // type.
                HardwareDeviceUsageInGroupBindSource.DataSource = model;
                return GenerateReport("Hardware Device Usage In Group");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// The table's arguments are caption and member pairs, so its five columns share the page
        /// width equally.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HardwareDeviceUsageInGroupBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.HardwareDeviceUsageInGroupBindSource.DataSource = typeof(HardwareDveusageInGrpModel);
            this.Bands.Add(TableLayout.Caption(this.HardwareDeviceUsageInGroupBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Caption(this.HardwareDeviceUsageInGroupBindSource, "CategoryHeader", "Device category:", "HardwareDeviceCategory"));
            this.Bands.Add(TableLayout.Table(this.HardwareDeviceUsageInGroupBindSource, "HardwareDveusageInGrpRowData", 0,
                "Group", "GroupName", "Date", "Date_Str", "Device", "MachineName", "User", "User", "Access", "AccessStatus_Str"));
        }
    }
}

#pragma warning restore 1591
