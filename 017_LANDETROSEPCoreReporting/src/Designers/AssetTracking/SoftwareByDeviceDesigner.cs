/*
 * Builds the software-by-device report. Generate fetches per-group asset data from
 * AssetByDeviceReportGenerator and then walks every device in every group. For each device it
 * records the host name for the caption and adds that device's software rows through
 * AssetRows.AddSoftware. The filled model is then bound and rendered, and generator or rendering
 * failures are logged and rethrown.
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
    /// The software installed on the selected devices: one row per device and application.
    /// </summary>
    public class SoftwareByDeviceDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "SoftwareByDeviceDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource SoftwareByDeviceBindSource;

        public SoftwareByDeviceDesigner()
        {
            InitializeComponent();
        }

        public SoftwareByDeviceDesigner(ReportConfigData configData)
            : base(new SoftwareByDeviceModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as SoftwareByDeviceModel;
            Dictionary<string, List<AssetTrackingInfo>> data;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                data = new AssetByDeviceReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetByDevice Generator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // Creates the list if missing so the loop can add to it.
            if (model.DeviceNames == null)
                model.DeviceNames = new List<string>();
            // A null result counts as empty, so the caption and table stay empty.
            foreach (var group in data ?? new Dictionary<string, List<AssetTrackingInfo>>())
            {
                foreach (var info in group.Value)
                {
                    // Contains keeps DeviceNames free of duplicates, so a host found in several
                    // groups is listed once. List<string> compares ordinally and case-sensitively,
                    // so "PC1" and "pc1" are both kept.
                    if (!model.DeviceNames.Contains(info.HostName))
                        model.DeviceNames.Add(info.HostName);
                    // Software rows are still added for every occurrence, including a host
                    // repeated in another group. group.Key is passed along, although this report's
                    // table shows no group column.
                    AssetRows.AddSoftware(this, model.SoftwareByDeviceTable, info, group.Key);
                }
            }

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                SoftwareByDeviceBindSource.DataSource = model;
                return GenerateReport("Software By Device");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// The table columns are header and property-name pairs, with DeviceName shown under
        /// "Device".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SoftwareByDeviceBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.SoftwareByDeviceBindSource.DataSource = typeof(SoftwareByDeviceModel);
            this.Bands.Add(TableLayout.Caption(this.SoftwareByDeviceBindSource, "DevicesHeader", "Device(s):", "DeviceNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.SoftwareByDeviceBindSource, "SoftwareByDeviceTable", 0,
                "Device", "DeviceName", "Category", "Category", "Application", "ApplicationName", "Version", "Version", "Publisher", "Publisher"));
        }
    }
}

#pragma warning restore 1591
