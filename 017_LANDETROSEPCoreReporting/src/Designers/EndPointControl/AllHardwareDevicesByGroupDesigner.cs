/*
 * Builds the report of device access alerts by group. Generate runs
 * AllHardwareDevicesByGroupGenerator and, after GenerateReportInfo returns, reads the group list
 * and access control type from that same generator instance. The alerts of all groups are
 * flattened into one row list that drops the group key. The model is then bound and rendered, and
 * failures are logged and rethrown.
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
    /// All device accesses on the computers of the selected groups, one row per alert.
    /// </summary>
    public class AllHardwareDevicesByGroupDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "AllHardwareDevicesByGroupDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource AllHardwareDevicesByGroupBindSource;

        public AllHardwareDevicesByGroupDesigner()
        {
            InitializeComponent();
        }

        public AllHardwareDevicesByGroupDesigner(ReportConfigData configData)
            : base(new AllHardwareDevicesByGroupModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as AllHardwareDevicesByGroupModel;
            // Declared outside the try block because its Groups and AccessControlType are read
            // after it.
            AllHardwareDevicesByGroupGenerator generator;
            Dictionary<string, List<DeviceAccessAlert>> reportData;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                generator = new AllHardwareDevicesByGroupGenerator(ConfigData);
                reportData = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AllHardwareDevicesByGroupGenerator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // The groups come from the generator rather than from the report filter; null or empty
            // falls back to GetGroupNames().
            var groups = generator.Groups;
            model.GroupNames = groups == null || groups.Count == 0 ? GetGroupNames() : EvaluateGroupNames(groups.ToList());
            model.AccessControlType = generator.AccessControlType;
            // A null result gives an empty list. Rows follow the dictionary's enumeration order
            // and then each list's order, with no group column. Dates are converted to local time
            // before display.
            model.RowData = (reportData ?? new Dictionary<string, List<DeviceAccessAlert>>())
                .SelectMany(group => group.Value)
                .Select(alert => new AllHardwareDevicesByGroupTableData
                {
                    DateTime = alert.Date.ToLocalTime(),
                    DeviceCategory = alert.Device,
                    MachineName = alert.ComputerName,
                    UserName = alert.UserName,
                    Status = alert.Status
                })
                .ToList();

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // The model must be bound before rendering.
                AllHardwareDevicesByGroupBindSource.DataSource = model;
                return GenerateReport("All Hardware Devices used in a Group Report");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Several columns bind to DateTime_Str, DeviceCategory_Str and AccessStatus, which
        /// Generate never sets directly, so the row type must expose properties with exactly these
        /// names.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AllHardwareDevicesByGroupBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.AllHardwareDevicesByGroupBindSource.DataSource = typeof(AllHardwareDevicesByGroupModel);
            this.Bands.Add(TableLayout.Caption(this.AllHardwareDevicesByGroupBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.AllHardwareDevicesByGroupBindSource, "RowData", 0,
                "Date", "DateTime_Str", "Device", "MachineName", "User", "UserName", "Device category", "DeviceCategory_Str", "Access", "AccessStatus"));
        }
    }
}

#pragma warning restore 1591
