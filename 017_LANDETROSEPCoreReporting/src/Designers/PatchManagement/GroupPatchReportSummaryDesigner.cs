/*
 * Builds the group patch summary report. Generate asks GroupedPatchedReportGenerator for patch
 * records keyed by group and folds them into one SummaryPatchRowModel per host inside
 * GroupPatchReportSummaryModel. It also adds the filter dates and group names to that model. The
 * filled model becomes the data source of the binding source the layout reads, and the base
 * GenerateReport renders the result. Each stage logs its failure and rethrows it.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models;
using LANDETRO.SEP.Store.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement
{
    public partial class GroupPatchReportSummaryDesigner : BaseReportDesigner, IReportDesigner
    {
        private const string _cat = "GroupPatchReportSummaryDesigner";

        public GroupPatchReportSummaryDesigner()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Passes a new GroupPatchReportSummaryModel and the config to the base. Generate casts
        /// Model to that type and reads ConfigData, so it relies on this constructor.
        /// </summary>
        public GroupPatchReportSummaryDesigner(ReportConfigData configData)
            : base(new GroupPatchReportSummaryModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            try
            {
                var model = (Model as GroupPatchReportSummaryModel);

                // Stays null when the generator returns null; the loop below is then skipped and
                // the report renders an empty table.
                Dictionary<string, List<PatchInfo>> tableData = null;
                try
                {
                    Logger.Info("Generating table data for report...", _cat);
                    var info = new GroupedPatchedReportGenerator(ConfigData).GenerateReportInfo();
                    tableData = info;
                }
                catch (Exception ex)
                {
                    Logger.Error("PatchStatusReport Generator call failed {0}", _cat, ex);
                    throw;
                }

                Logger.Info("Filling model table data for report...", _cat);

                // Both filter dates are read with Value, so each must be set before Generate is
                // called, or an InvalidOperationException is thrown.
                model.FoundDateFrom = ConfigData.ReportFilters.FromDate.Value;
                model.FoundDateTo = ConfigData.ReportFilters.ToDate.Value;

                // Expects the filters to be GroupPatchReportFilters. When no groups are selected,
                // the names come from GetGroupNames instead of the selection.
                var filters = ConfigData.ReportFilters as GroupPatchReportFilters;
                if (filters.Groups == null || filters.Groups.Count == 0)
                {
                    model.GroupNames = GetGroupNames();
                }
                else
                {
                    model.GroupNames = EvaluateGroupNames(filters.Groups.ToList());
                }

                SummaryPatchRowModel sumRow = null;

                if (tableData != null)
                    foreach (var groupResults in tableData)
                    {
                        groupResults.Value.ForEach(patchInfo =>
                        {
                            // Rows are matched by host name only, across all groups, so a host
                            // listed under two groups keeps one row carrying the Group of the
                            // first one seen. For example, pc1 with Failed, Installed and
                            // Installed in group A gives one row: A, FailedCount 1, InstalledCount
                            // 2.
                            sumRow = model.SummaryPatchTable.FirstOrDefault(sumPathRow => sumPathRow.DeviceName == patchInfo.Hostname);
                            // if it does not exists, populate some shared fields and add it to the list
                            if (sumRow == null)
                            {
                                sumRow = new SummaryPatchRowModel
                                {
                                    Group = groupResults.Key,
                                    DeviceName = patchInfo.Hostname,
                                    IPAddress = patchInfo.IPAddress,
                                    OS = patchInfo.OS
                                };
                                model.SummaryPatchTable.Add(sumRow);
                            }
                            // Statuses other than these four add to no count.
                            switch (patchInfo.Status)
                            {
                                case PatchStatus.Failed:
                                    sumRow.FailedCount++;
                                    break;
                                case PatchStatus.Ignored:
                                    sumRow.IgnoredCount++;
                                    break;
                                case PatchStatus.Installed:
                                    sumRow.InstalledCount++;
                                    break;
                                case PatchStatus.Missing:
                                    sumRow.MissingCount++;
                                    break;
                            }
                        });
                    }
                else
                    Logger.Info("No data returned from generator", _cat);

                // add to model
                GrpPtchRepSumBindingSource.DataSource = model;

            }
            catch (Exception ex)
            {
                Logger.Error("Failed creating report {0}", _cat, ex);
                throw;
            }

            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // By now the binding source holds the filled model, which the layout's detail band
                // reads through SummaryPatchTable, grouped by Group in ascending order.
                return GenerateReport("Group patch summary report");

            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }
    }
}
