/*
 * Builds the hardware-by-device report. Generate fetches per-group asset data from
 * AssetByDeviceReportGenerator and hands it to the base SetHardwareTable, along with the model's
 * HardwareTable and its device name list. It then binds the model and renders it. No filter is
 * read here, and the caption shows DeviceNamesSummary instead of group names. Generator and
 * rendering failures are logged and rethrown.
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
    /// The hardware of the selected devices: one row per device with the lists of its hardware.
    /// </summary>
    public class HardwareByDeviceDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "HardwareByDeviceDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource HardwareByDeviceBindSource;

        public HardwareByDeviceDesigner()
        {
            InitializeComponent();
        }

        public HardwareByDeviceDesigner(ReportConfigData configData)
            : base(new HardwareByDeviceModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as HardwareByDeviceModel;
            Dictionary<string, List<AssetTrackingInfo>> data;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                // The generated data is keyed by group, with a list of asset records for each key.
                data = new AssetByDeviceReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetByDevice Generator call failed {0}", _cat, ex);
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // Makes sure SetHardwareTable receives a non-null list for the device names.
            if (model.DeviceNames == null)
                model.DeviceNames = new List<string>();
            SetHardwareTable(data, model.HardwareTable, _cat, true, model.DeviceNames);

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // The model must be bound before GenerateReport renders.
                HardwareByDeviceBindSource.DataSource = model;
                return GenerateReport("Hardware By Device");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the device caption and the shared hardware table bands, both bound to the
        /// HardwareByDeviceModel type until Generate sets the instance.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HardwareByDeviceBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.HardwareByDeviceBindSource.DataSource = typeof(HardwareByDeviceModel);
            this.Bands.Add(TableLayout.Caption(this.HardwareByDeviceBindSource, "DevicesHeader", "Device(s):", "DeviceNamesSummary"));
            this.Bands.AddRange(TableLayout.HardwareTable(this.HardwareByDeviceBindSource, "HardwareTable"));
        }
    }
}

#pragma warning restore 1591
