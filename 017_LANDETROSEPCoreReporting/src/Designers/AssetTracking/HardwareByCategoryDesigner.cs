/*
 * Builds the hardware-by-category report. Generate reads the groups and the chosen
 * HardwareCategory from the filter and sets the group and category captions. It then runs the
 * generator for that category, or for every category when AllHardware is chosen. Each result is
 * merged into the model's HardwareTable through AssetRows.AddHardware. Each call passes a lambda
 * that wraps a list in an AssetTrackingHardware with only the matching property set, plus that
 * category's own data argument. The model is then bound and rendered, and failures are logged and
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
    using LANDETRO.SEP.Store.Base.Data;

    /// <summary>
    /// The hardware of one category (or of all) on the devices of the selected groups: one row per
    /// device with its hardware of that category.
    /// </summary>
    public class HardwareByCategoryDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "HardwareByCategoryDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource HardwareByCategoryBindSource;

        public HardwareByCategoryDesigner()
        {
            InitializeComponent();
        }

        public HardwareByCategoryDesigner(ReportConfigData configData)
            : base(new HardwareByCategoryModel(), configData)
        {
            // Runs after the base constructor has stored the HardwareByCategoryModel that Generate
            // fills.
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as HardwareByCategoryModel;
            var filter = ConfigData.ReportFilters as HardwareByCategoryFilter;
            // A null or empty group list falls back to GetGroupNames(); otherwise the chosen
            // groups go to EvaluateGroupNames.
            model.GroupNames = filter.Groups == null || filter.Groups.Count == 0
                ? GetGroupNames()
                : EvaluateGroupNames(filter.Groups.ToList());
            // Display text for the category caption band.
            model.HardwareCategory = Utilities.GetHardwareCategoryDisplayString(filter.HardwareCategory);

            try
            {
                Logger.Info("Generating table data for report...", _cat);
                // With AllHardware every branch below runs in the order written, so rows for all
                // nine categories go into the same table.
                bool all = filter.HardwareCategory == HardwareCategories.AllHardware;
                var table = model.HardwareTable;
                // A generator is created and run only when its branch is taken, so choosing a
                // single category costs one generator call.
                if (all || filter.HardwareCategory == HardwareCategories.DisplayAdapters)
                    AssetRows.AddHardware(this, table, new DisplayAdapterAssetReportGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { DisplayAdapters = list }, DisplayAdaptersData);
                if (all || filter.HardwareCategory == HardwareCategories.LocalDrives)
                    AssetRows.AddHardware(this, table, new LocalDriveAssetReportGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { Drives = list }, LocalDrivesData);
                // The Memory and Motherboard properties take a single item, so only the first
                // entry of the list is kept, and an empty list gives null.
                if (all || filter.HardwareCategory == HardwareCategories.Memory)
                    AssetRows.AddHardware(this, table, new MemoryAssetReportGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { Memory = list.FirstOrDefault() }, MemoryData);
                if (all || filter.HardwareCategory == HardwareCategories.Motherboards)
                    AssetRows.AddHardware(this, table, new MotherboardAssetReportGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { Motherboard = list.FirstOrDefault() }, MotherboardsData);
                if (all || filter.HardwareCategory == HardwareCategories.NetworkDevices)
                    AssetRows.AddHardware(this, table, new NetworkCardsAssetDeviceGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { WiredPhysicalDevices = list }, NetworkDeviceData);
                if (all || filter.HardwareCategory == HardwareCategories.OtherDevices)
                    AssetRows.AddHardware(this, table, new OtherHardwareAssetReportGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { HardwareDevices = list }, OtherDevicesData);
                if (all || filter.HardwareCategory == HardwareCategories.Processors)
                    AssetRows.AddHardware(this, table, new ProcessorsAssetDeviceGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { Processors = list }, ProcessorsData);
                if (all || filter.HardwareCategory == HardwareCategories.StorageDevices)
                    AssetRows.AddHardware(this, table, new StorageDevicesAssetReportGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { StorageDevices = list }, StorageDevicesData);
                if (all || filter.HardwareCategory == HardwareCategories.USBDevices)
                    AssetRows.AddHardware(this, table, new UsbDevicesAssetReportGenerator(ConfigData).GenerateReportInfo(), list => new AssetTrackingHardware { UsbDevices = list }, USBDevicesData);
            }
            catch (Exception ex)
            {
                Logger.Error("HardwareByCategory Generator call failed {0}", _cat, ex);
                // All generators share this one try block, so a failure in any of them stops the
                // report and the categories after it are never added.
                throw;
            }

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // Binds the filled model before rendering.
                HardwareByCategoryBindSource.DataSource = model;
                return GenerateReport("Hardware By Category");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the group caption, then the category caption, then the bands of the shared hardware
        /// table, which binds by name to HardwareTable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HardwareByCategoryBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.HardwareByCategoryBindSource.DataSource = typeof(HardwareByCategoryModel);
            this.Bands.Add(TableLayout.Caption(this.HardwareByCategoryBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Caption(this.HardwareByCategoryBindSource, "CategoryHeader", "Category:", "HardwareCategory"));
            this.Bands.AddRange(TableLayout.HardwareTable(this.HardwareByCategoryBindSource, "HardwareTable"));
        }
    }
}

#pragma warning restore 1591
