/*
 * Builds the computer summary report. Generate first sets the group names for the caption, then
 * fetches per-group system information from AssetComputerSummaryReportGenerator and turns each
 * device into one row of display text in the model. Finally it binds the filled model and renders
 * it through GenerateReport. InitializeComponent has already laid out the caption and table
 * against the ComputerSummaryModel type, so Generate only swaps in the filled instance. Failures
 * in the generator or in rendering are logged and rethrown.
 */
#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Base.Designers;
    using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models;
    using LANDETRO.SEP.Store.Base.Data;

    /// <summary>
    /// One row per device of the selected groups: address, processor, memory, operating system and
    /// the space of its system disk.
    /// </summary>
    public class ComputerSummaryDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "ComputerSummaryDesigner";

        /// <summary>
        /// 1,048,576 bytes. MegaBytes divides by it, so every size column is shown in whole binary
        /// megabytes.
        /// </summary>
        private const long MegaByte = 1024 * 1024;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource ComputerSummaryBindSource;

        public ComputerSummaryDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the base a fresh ComputerSummaryModel, which Generate reads back through Model and
        /// fills.
        /// </summary>
        public ComputerSummaryDesigner(ReportConfigData configData)
            : base(new ComputerSummaryModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as ComputerSummaryModel;
            var filter = ConfigData.ReportFilters as GroupsReportFilters;
            // A null filter, a null group list or an empty one all fall back to GetGroupNames().
            // Otherwise the chosen groups go to EvaluateGroupNames.
            model.GroupNames = filter == null || filter.Groups == null || filter.Groups.Count == 0
                ? GetGroupNames()
                : EvaluateGroupNames(filter.Groups.ToList());

            Dictionary<string, List<AgentSystemInfo>> data;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                data = new AssetComputerSummaryReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                Logger.Error("AssetComputerSummary Generator call failed {0}", _cat, ex);
                // A bare throw rethrows after logging and keeps the original stack trace.
                throw;
            }

            Logger.Info("Filling model table data for report...", _cat);
            // A null result is treated as an empty dictionary, so the table ends up with no rows.
            foreach (var group in data ?? new Dictionary<string, List<AgentSystemInfo>>())
            {
                foreach (var info in group.Value)
                {
                    var os = info.OperatingSystem;
                    // The system disk is the logical disk whose name equals the operating system's
                    // SystemDrive, ignoring case. When there is no operating system data the
                    // predicate is always false, so systemDisk stays null.
                    var systemDisk = (info.LogicalDisk ?? new List<LogicalDisk>()).FirstOrDefault(disk => os != null && string.Equals(disk.Name, os.SystemDrive, StringComparison.OrdinalIgnoreCase));
                    // Counts every logical disk, not just the system disk; a disk with no Size
                    // adds 0.
                    var totalSize = (info.LogicalDisk ?? new List<LogicalDisk>()).Sum(disk => disk.Size ?? 0);
                    // IP joins every address of every adapter with ", ", and RAM sums all module
                    // capacities. Usage is (Size - FreeSpace) / Size as a whole percent: 500 GB
                    // with 125 GB free gives 100 * 375 / 500 = 75, shown as "75%". A missing
                    // FreeSpace counts as 0 and gives "100%". A missing or zero Size skips the
                    // division.
                    model.ComputerSummaryRowData.Add(new ComputerSummaryTableModel
                    {
                        Group = group.Key,
                        Hostname = CheckIfValueIsNull(info.HostName),
                        IP = CheckIfValueIsNull(string.Join(", ", (info.NetworkAdapterConfiguration ?? new List<NetworkAdapterConfiguration>())
                            .SelectMany(adapter => adapter.IpAddress ?? new List<IpAddress>()).Select(ip => ip.Value))),
                        Processor = CheckIfValueIsNull(string.Join(", ", (info.Processors ?? new List<Processor>()).Select(cpu => cpu.Name))),
                        RAM = MegaBytes((info.PhysicalMemory ?? new List<PhysicalMemory>()).Sum(memory => memory.Capacity ?? 0)),
                        OperatingSystem = CheckIfValueIsNull(os == null ? null : os.Caption),
                        Bitness = CheckIfValueIsNull(os == null ? null : os.OSArchitecture),
                        SystemDiskSpace = systemDisk == null ? CheckIfValueIsNull(null) : MegaBytes(systemDisk.Size ?? 0),
                        SystemDiskSpaceUsage = systemDisk == null || !systemDisk.Size.HasValue || systemDisk.Size == 0
                            ? CheckIfValueIsNull(null)
                            : string.Format(CultureInfo.InvariantCulture, "{0:0}%", 100.0 * (systemDisk.Size.Value - (systemDisk.FreeSpace ?? 0)) / systemDisk.Size.Value),
                        TotalSpace = MegaBytes(totalSize)
                    });
                }
            }

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // The filled instance must be set before GenerateReport renders the bands bound to
                // this source.
                ComputerSummaryBindSource.DataSource = model;
                return GenerateReport("Computer Summary");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// Integer division truncates, so 3,000,000 bytes gives "2 MB" and anything under 1,048,576
        /// bytes gives "0 MB".
        /// </summary>
        private static string MegaBytes(long bytes)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} MB", bytes / MegaByte);
        }

        /// <summary>
        /// After the 0, the Table arguments come in header and property-name pairs; for example
        /// "System disk" shows SystemDiskSpace. The property names must match those set on the row
        /// model in Generate.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ComputerSummaryBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.ComputerSummaryBindSource.DataSource = typeof(ComputerSummaryModel);
            this.Bands.Add(TableLayout.Caption(this.ComputerSummaryBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Table(this.ComputerSummaryBindSource, "ComputerSummaryRowData", 0,
                "Group", "Group", "Device", "Hostname", "IP", "IP", "Processor", "Processor", "RAM", "RAM", "Operating system", "OperatingSystem",
                "Bitness", "Bitness", "System disk", "SystemDiskSpace", "Used", "SystemDiskSpaceUsage", "Total space", "TotalSpace"));
        }
    }
}

#pragma warning restore 1591
