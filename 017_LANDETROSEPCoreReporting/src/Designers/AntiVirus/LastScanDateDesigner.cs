/*
 * Builds the last scan date report. Generate reads the selected groups and then, group by group,
 * each device's scan and definition dates into a LastScanDateModel, binds that model and calls the
 * base GenerateReport. InitializeComponent lays out caption bands and a device table nested in a
 * group table, bound by the property names of that model, so those names must match the model.
 */
#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.AntiVirus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.XtraReports.UI;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.SEP.Core.Reporting.Base.Designers;
    using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.Antivirus;
    using LANDETRO.SEP.Core.Reporting.Designers.AntiVirus.Models;
    using LANDETRO.SEP.Core.Reporting.Designers.Shared.Models;

    /// <summary>
    /// The last quick or full scan and definitions update of each device of the selected groups, per group.
    /// </summary>
    public class LastScanDateDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "LastScanDateDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource LastScanDateDesignerBindSource;

        public LastScanDateDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The model given to the base here is the one Generate casts back to LastScanDateModel.
        /// </summary>
        public LastScanDateDesigner(ReportConfigData configData)
            : base(new LastScanDateModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            var model = Model as LastScanDateModel;
            var filter = ConfigData.ReportFilters as LastScanDateFilter;
            // A filter of another report type is rejected before any service call is made.
            if (filter == null)
            {
                throw new SEPReportingServiceException(ReportingServiceErrorType.UnableToCastFilter, new ArgumentException("Unable to cast the filter provided to the one required."));
            }

            try
            {
                Logger.Info("Generating table data for report...", _cat);
                // One configuration call gets the groups, then the Select below makes one store
                // call per group.
                var groups = AntivirusData.Groups(ConfigData.TenantName, filter.Groups);
                model.GroupNames = groups.Select(group => group.Item2).ToList();
                model.ScanType = filter.QuickScan ? "Quick Scan" : "Full Scan";
                // A device with no recorded scan or definitions update gets DateTime.MinValue. The
                // scan column takes the quick or the full scan date according to the filter.
                model.DetailGroupRows = groups
                    .Select(group => new DetailScanGroupModel
                    {
                        Group = group.Item2,
                        DetailRows = AntivirusData.ScanDates(ConfigData.TenantName, group.Item1)
                            .Select(device => new DetailScanRowModel
                            {
                                DeviceName = device.HostName,
                                LastScan = ((filter.QuickScan ? device.LastQuickScan : device.LastFullScan) ?? DateTime.MinValue).ToLocalTime(),
                                LastUpdate = (device.LastUpdateDefinitions ?? DateTime.MinValue).ToLocalTime()
                            })
                            .ToList()
                    })
                    .ToList();
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the original exception after logging, so the caller
                // keeps its stack trace.
                Logger.Error("Antivirus store call failed {0}", _cat, ex);
                throw;
            }

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // The data source changes from the model type set in InitializeComponent to the
                // filled model just before the base renders the report.
                LastScanDateDesignerBindSource.DataSource = model;
                return GenerateReport("Last Scan Date Report");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

        /// <summary>
        /// The device table is added to the group table's bands, so each group's devices print
        /// under its row. Columns are given as pairs of header text and bound property, for example
        /// Device bound to DeviceName.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LastScanDateDesignerBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.LastScanDateDesignerBindSource.DataSource = typeof(LastScanDateModel);
            this.Bands.Add(TableLayout.Caption(this.LastScanDateDesignerBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.Add(TableLayout.Caption(this.LastScanDateDesignerBindSource, "ScanTypeHeader", "Scan type:", "ScanType"));
            var groupRows = TableLayout.Table(this.LastScanDateDesignerBindSource, "DetailGroupRows", 0, "Group", "Group");
            groupRows.Bands.Add(TableLayout.Table(this.LastScanDateDesignerBindSource, "DetailGroupRows.DetailRows", 0, "Device", "DeviceName", "Last scan", "LastScan", "Last definitions update", "LastUpdate"));
            this.Bands.Add(groupRows);
        }
    }
}

#pragma warning restore 1591
