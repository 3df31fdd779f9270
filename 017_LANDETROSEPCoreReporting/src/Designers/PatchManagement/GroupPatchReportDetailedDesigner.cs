/*
 * Builds the detailed group patch report. Generate gets patches keyed by group name from
 * GroupedPatchedReportGenerator, copies the filter dates and group names onto the model, and folds
 * each patch into a DetailPatchTable row keyed by group, title and date. It then binds the model
 * to the binding source so the layout's bands can read it, and the base GenerateReport produces
 * the result. Each stage logs its failure and rethrows.
 */
using System;
using System.Collections.Generic;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models;
using LANDETRO.SEP.Core.Reporting.Generators;
using LANDETRO.SEP.Store.Base;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement
{
    /// <summary>
    ///     Report designer for Group Patch Management Report
    /// </summary>
    public partial class GroupPatchReportDetailedDesigner : BaseReportDesigner, IReportDesigner
    {
        /// <summary>
        /// Category string passed to every Logger call in this class.
        /// </summary>
        private readonly string _cat = "GroupPatchReportDetailedDesigner";

        /// <summary>
        ///     Constructor
        /// </summary>
        public GroupPatchReportDetailedDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="configData">Report config data</param>
        public GroupPatchReportDetailedDesigner(ReportConfigData configData)
            : base(new GroupPatchReportDetailedModel(), configData)
        {
            // The base receives a new model and the config; Generate later reads them back through
            // Model and ConfigData.
            InitializeComponent();
        }

        /// <summary>
        ///     Generates the report based on input values
        /// </summary>
        public GenerateReportResult Generate()
        {
            try
            {
                // Model must be a GroupPatchReportDetailedModel, as the constructor above
                // supplies; otherwise castedModel is null, the first member access throws, and the
                // outer catch logs and rethrows.
                var castedModel = Model as GroupPatchReportDetailedModel;
                Dictionary<string, List<PatchInfo>> groups;

                try
                {
                    Logger.Info("Generating table data for report...", _cat);
                    groups =
                        new GroupedPatchedReportGenerator(ConfigData).GenerateReportInfo();
                }
                catch (Exception ex)
                {
                    // A generator failure is logged here and then logged again by the outer catch,
                    // because throw keeps it propagating.
                    Logger.Error(
                        "GroupedPatchedReport Generator call failed {0}", _cat, ex);
                    throw;
                }

                Logger.Info("Filling model table data for report...", _cat);
                // Both filter dates are read through Value with no check, so both must be set
                // before Generate runs.
                castedModel.FoundDateFrom = ConfigData.ReportFilters.FromDate.Value;
                castedModel.FoundDateTo = ConfigData.ReportFilters.ToDate.Value;

                // Declared outside the lambda and reassigned for every patch, so it only ever
                // holds the row for the current patch.
                DetailPatchRowModel detailRow = null;
                // The filters must be GroupPatchReportFilters. A null or empty group list takes
                // names from GetGroupNames; otherwise the selected groups are passed to
                // EvaluateGroupNames.
                var fltr = ConfigData.ReportFilters as GroupPatchReportFilters;
                if (fltr.Groups == null || fltr.Groups.Count == 0)
                    castedModel.GroupNames = GetGroupNames();
                else
                    castedModel.GroupNames = EvaluateGroupNames(fltr.Groups.ToList());

                // With no generator result, DetailPatchTable keeps whatever rows it already had,
                // and the report is still bound and generated.
                if (groups != null)
                {
                    //based on the number of found groups, iterate and add a row with group and found patches
                    foreach (var groupResults in groups)
                    {
                        groupResults.Value.ForEach(patchInfo =>
                        {
                            // Rows are matched on group, title (ignoring case) and date, so the
                            // same patch found in another group gets its own row. Example: "KB1"
                            // and "kb1" with equal dates in groups A and B give one row per group,
                            // each with AffectedDevCount 1.
                            detailRow = castedModel.DetailPatchTable.FirstOrDefault(
                                detPathRow => detPathRow.Group == groupResults.Key
                                    && detPathRow.PatchTitle.Equals(patchInfo.Title, StringComparison.InvariantCultureIgnoreCase) 
                                    && detPathRow.Date == patchInfo.Date);

                            // A new row starts its count at 1 and takes the patch date as both
                            // InstallDate and Date. Each later match only increments the count, so
                            // three matching patches give one row with count 3.
                            if (detailRow == null)
                            {
                                detailRow = new DetailPatchRowModel
                                {
                                    AffectedDevCount = 1,
                                    Application = patchInfo.Application,
                                    BulletinId = patchInfo.BulletinID,
                                    InstallDate = patchInfo.Date,
                                    Date = patchInfo.Date,
                                    Group = groupResults.Key,
                                    PatchTitle = patchInfo.Title,
                                    Severity = patchInfo.Impact,
                                    Status = patchInfo.Status
                                };

                                castedModel.DetailPatchTable.Add(detailRow);
                            }
                            else
                            {
                                detailRow.AffectedDevCount++;
                            }
                        });
                    }
                }
                else
                {
                    Logger.Info("No data returned from generator", _cat);
                }

                // Binding happens after the table is filled and before GenerateReport. The layout
                // reads DetailPatchTable for the detail band, groups its rows by Group, and reads
                // GroupNamesSummary, FoundDateFrom and FoundDateTo for the header.
                GrpPtchRepDetBindingSource.DataSource = castedModel;
            }
            catch (Exception ex)
            {
                Logger.Error("Failed creating report {0}", _cat, ex);
                throw;
            }
            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // The base call receives the report title; a failure here is logged separately
                // from failures in building the data.
                return GenerateReport("Group Patch Detailed Report");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }
    }
}
