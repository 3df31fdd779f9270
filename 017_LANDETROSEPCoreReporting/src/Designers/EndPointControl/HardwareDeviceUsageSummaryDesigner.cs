/*
 * Builds a summary of device accesses in the selected groups, with two tables counting alerts per
 * user and device category. Generate runs HardwareDeviceUsageSummaryGenerator, takes the group
 * caption from the groups it exposes, and flattens all alerts into one list. That list is split
 * into denied and allowed alerts, and each part is counted by Summary. The model is then bound to
 * the source that InitializeComponent wired to a caption and the two tables. Errors are logged and
 * rethrown.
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
    /// Device accesses in the selected groups, denied and allowed, counted per user and device category.
    /// </summary>
    public class HardwareDeviceUsageSummaryDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "HardwareDeviceUsageSummaryDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource HardwareDeviceUsageSummaryBindSource;

        public HardwareDeviceUsageSummaryDesigner()
        {
            InitializeComponent();
        }

        public HardwareDeviceUsageSummaryDesigner(ReportConfigData configData)
            : base(new HardwareDeviceUsageSummaryModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as HardwareDeviceUsageSummaryModel;
            HardwareDeviceUsageSummaryGenerator generator;
            Dictionary<string, List<DeviceAccessAlert>> reportData;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                generator = new HardwareDeviceUsageSummaryGenerator(ConfigData);
                reportData = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("HardwareDeviceUsageSummaryGenerator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // Groups come from the generator after GenerateReportInfo, and an empty or null set
            // falls back to GetGroupNames.
            var groups = generator.Groups;
            model.GroupNames = groups == null || groups.Count == 0 ? GetGroupNames() : EvaluateGroupNames(groups.ToList());
            // Materialised once so the two filters below scan a list instead of flattening the
            // dictionary twice; a null result gives an empty list.
            var alerts = (reportData ?? new Dictionary<string, List<DeviceAccessAlert>>()).SelectMany(group => group.Value).ToList();
            // Every status other than Allow counts as denied, so each alert lands in exactly one
            // of the two tables.
            model.DeniedAccesses = Summary(alerts.Where(alert => alert.Status != AccessStatus.Allow));
            model.AllowedAccesses = Summary(alerts.Where(alert => alert.Status == AccessStatus.Allow));

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                HardwareDeviceUsageSummaryBindSource.DataSource = model;
                return GenerateReport("Hardware Device Usage Summary");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Counts alerts per user and device category pair, largest count first. Anonymous-type
        /// keys compare by value, so alerts (u1, USB), (u1, USB), (u2, CD) give rows u1 USB 2 and
        /// u2 CD 1. Ties keep the order in which their pair first appeared, because
        /// OrderByDescending is stable.
        /// </summary>
        private static List<HardwareDvcUsageSummaryAccessModel> Summary(IEnumerable<DeviceAccessAlert> alerts)
        {
            return alerts
                .GroupBy(alert => new { alert.UserName, alert.Device })
                .Select(access => new HardwareDvcUsageSummaryAccessModel { UserName = access.Key.UserName, DeviceCategory = access.Key.Device.ToString(), Count = access.Count() })
                .OrderByDescending(access => access.Count)
                .ToList();
        }

        /// <summary>
        /// Levels 0 and 1 order the two detail tables, so denied accesses print before allowed
        /// ones.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HardwareDeviceUsageSummaryBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.HardwareDeviceUsageSummaryBindSource.DataSource = typeof(HardwareDeviceUsageSummaryModel);
            this.Bands.Add(TableLayout.Caption(this.HardwareDeviceUsageSummaryBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.HardwareDeviceUsageSummaryBindSource, "DeniedAccesses", 0, "Denied to user", "UserName", "Device category", "DeviceCategory", "Count", "Count"));
            this.Bands.Add(TableLayout.Table(this.HardwareDeviceUsageSummaryBindSource, "AllowedAccesses", 1, "Allowed to user", "UserName", "Device category", "DeviceCategory", "Count", "Count"));
        }
    }
}

#pragma warning restore 1591
