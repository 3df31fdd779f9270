/*
 * Turns the alerts returned by EPCDetailedReportGenerator into a table report with one row per
 * device access alert. Generate runs the generator and flattens its alert lists onto the model
 * held by the base. It then binds that model to the binding source that InitializeComponent wired
 * to a caption band and a table band, and calls the base GenerateReport. A failure in the
 * generator or in the final step is logged and rethrown.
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
    /// Every device access alert of the selected devices, with its process and path.
    /// </summary>
    public class EPCDetailedReportDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "EPCDetailedReportDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource EPCDetailedReportBindSource;

        /// <summary>
        /// Builds the layout without passing a model or configuration to the base, which Generate
        /// reads back through Model and ConfigData.
        /// </summary>
        public EPCDetailedReportDesigner()
        {
            InitializeComponent();
        }

        public EPCDetailedReportDesigner(ReportConfigData configData)
            : base(new EPCDetailedReportModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            // The model handed to the base constructor; the device names and rows are written onto
            // it.
            var model = Model as EPCDetailedReportModel;
            EPCDetailedReportGenerator generator;
            Dictionary<string, List<DeviceAccessAlert>> reportData;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                generator = new EPCDetailedReportGenerator(ConfigData);
                reportData = generator.GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("EPCDetailedReportGenerator call failed {0}", _cat, ex);
                // A bare throw keeps the original exception and its stack trace for the caller
                // after logging.
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // A null host name list becomes an empty list, so the model never holds null device
            // names.
            model.DeviceNames = ConfigData.ReportFilters.DeviceHostNames != null ? ConfigData.ReportFilters.DeviceHostNames.ToList() : new List<string>();
            // Keys are dropped and the lists are concatenated in dictionary order: {A:[a1,a2],
            // B:[b1]} gives rows a1, a2, b1, and a null result gives an empty table. Any status
            // other than Allow is shown as Block.
            model.RowData = (reportData ?? new Dictionary<string, List<DeviceAccessAlert>>())
                .SelectMany(device => device.Value)
                .Select(alert => new EPCDetailedReportTableData
                {
                    EventId = alert.DeviceId,
                    Date = alert.Date.ToLocalTime(),
                    EventType = alert.Status == AccessStatus.Allow ? "Allow" : "Block",
                    Description = alert.Description,
                    UserName = alert.UserName,
                    MachineName = alert.ComputerName,
                    DeviceCategory = alert.Device,
                    ConnectivityPort = alert.ConnectivityPort,
                    VendorName = alert.VendorId,
                    AccessType = alert.AccessType,
                    ProcessId = alert.ProcessId,
                    ProcessName = alert.ApplicationName,
                    AccessPath = alert.FilePath,
                    RealFileType = alert.Category
                })
                .ToList();

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // The bands added in InitializeComponent are bound to this source, which held only
                // the model type until now; pointing it at the filled model gives them their data.
                EPCDetailedReportBindSource.DataSource = model;
                return GenerateReport("EPC Detailed Report");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// The binding source starts with the model type so the bands can be bound before any data
        /// exists. The table's arguments are caption and member pairs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.EPCDetailedReportBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.EPCDetailedReportBindSource.DataSource = typeof(EPCDetailedReportModel);
            this.Bands.Add(TableLayout.Caption(this.EPCDetailedReportBindSource, "DevicesHeader", "Device(s):", "DeviceNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.EPCDetailedReportBindSource, "RowData", 0,
                "Date", "Date_Str", "Event", "EventType", "Device", "MachineName", "User", "UserName", "Device category", "DeviceCategory_Str", "Access", "AccessRequest", "Process", "ProcessName", "Path", "AccessPath"));
        }
    }
}

#pragma warning restore 1591
