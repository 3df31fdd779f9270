/*
 * Builds the report of accesses to one hardware device category, with one table row per alert
 * showing user, time and Allow or Block. Generate runs HardwareDeviceUsageInDeviceGenerator and
 * copies the device names and category it exposes onto the model. It then flattens the alert lists
 * into rows and binds the model to the source that InitializeComponent wired to two caption bands
 * and a table. Errors from the generator or from the final report step are logged and rethrown.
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
    /// Accesses to one device category on the selected devices, one row per alert.
    /// </summary>
    public class HardwareDeviceUsageInDeviceDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "HardwareDeviceUsageInDeviceDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource HardwareDeviceUsageInDeviceBindSource;

        public HardwareDeviceUsageInDeviceDesigner()
        {
            InitializeComponent();
        }

        public HardwareDeviceUsageInDeviceDesigner(ReportConfigData configData)
            : base(new HardwareDeviceUsageInDeviceModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as HardwareDeviceUsageInDeviceModel;
            HardwareDeviceUsageInDeviceGenerator generator;
            Dictionary<string, List<DeviceAccessAlert>> reportData;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                generator = new HardwareDeviceUsageInDeviceGenerator(ConfigData);
                reportData = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("HardwareDeviceUsageInDeviceGenerator call failed {0}", _cat, ex);
                // Rethrown unchanged after logging, so no partial report is built.
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // Read from the generator after GenerateReportInfo has run, not from the filters as
            // the detailed report does.
            model.DeviceNames = generator.DeviceNames;
            model.HardwareDeviceCategory = generator.DeviceCategory.ToString();
            // Alert lists are concatenated and their keys dropped; a null result gives no rows.
            // The time is formatted month first on a 12-hour clock with the invariant culture, so
            // 14:05 prints as 02:05 PM whatever the server's locale. Any status but Allow reads
            // Block.
            model.Rows = (reportData ?? new Dictionary<string, List<DeviceAccessAlert>>())
                .SelectMany(device => device.Value)
                .Select(alert => new HardwareDeviceUsageInDeviceRowModel
                {
                    Username = alert.UserName,
                    DateAndTime = alert.Date.ToLocalTime().ToString("MM/dd/yyyy hh:mm tt", CultureInfo.InvariantCulture),
                    AccessStatus = alert.Status == AccessStatus.Allow ? "Allow" : "Block"
                })
                .ToList();

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // Replaces the model type set in InitializeComponent with the filled model the
                // bands read.
                HardwareDeviceUsageInDeviceBindSource.DataSource = model;
                return GenerateReport("Hardware Device Usage In Device");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// The two caption bands print the device names and the category once, above the table of
        /// Rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HardwareDeviceUsageInDeviceBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.HardwareDeviceUsageInDeviceBindSource.DataSource = typeof(HardwareDeviceUsageInDeviceModel);
            this.Bands.Add(TableLayout.Caption(this.HardwareDeviceUsageInDeviceBindSource, "DevicesHeader", "Device(s):", "DeviceNamesSummary"));
            this.Bands.Add(TableLayout.Caption(this.HardwareDeviceUsageInDeviceBindSource, "CategoryHeader", "Device category:", "HardwareDeviceCategory"));
            this.Bands.Add(TableLayout.Table(this.HardwareDeviceUsageInDeviceBindSource, "Rows", 0, "User", "Username", "Date", "DateAndTime", "Access", "AccessStatus"));
        }
    }
}

#pragma warning restore 1591
