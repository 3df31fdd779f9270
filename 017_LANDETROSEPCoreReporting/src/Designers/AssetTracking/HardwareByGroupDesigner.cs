/*
 * Produces the hardware-by-group report in three steps: resolve the group names from the filters,
 * fetch the asset data per group through AssetByGroupReportGenerator, then fill the model's
 * hardware table and render through the base designer. Model and ConfigData come from the base
 * class, so they must hold the model and filter types cast in Generate. Failures while fetching or
 * rendering are logged and then rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models;
using LANDETRO.SEP.Store.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking
{
    public partial class HardwareByGroupDesigner : BaseReportDesigner, IReportDesigner
    {
        /// <summary>
        /// Sets up only the designer components; no model or config data is passed to the base.
        /// </summary>
        public HardwareByGroupDesigner()
        {
            InitializeComponent();

        }

        public HardwareByGroupDesigner(ReportConfigData configData)
            : base(new HardwareByGroupModel(), configData)
        {
            InitializeComponent();

        }

        public GenerateReportResult Generate()
        {
            // The as casts give null on any other type, so Generate then fails at the first member
            // access.
            var model = (Model as HardwareByGroupModel);
            var filters = (ConfigData.ReportFilters as HardwareByGroupFilter);
            //1. get group names
            if (filters.Groups == null || filters.Groups.Count == 0)
            {
                model.GroupNames = GetGroupNames();
            }
            else
            {
                model.GroupNames = EvaluateGroupNames(filters.Groups.ToList());
            }

            // Declared outside the try so step 2 can read it after the catch.
            Dictionary<string, List<AssetTrackingInfo>> data = null;

            try
            {
				Logger.Info("Generating table data for report...", _cat);

                var hardwareByGroupReportGenerator = new AssetByGroupReportGenerator(ConfigData);

                data = hardwareByGroupReportGenerator.GenerateReportInfo();
            }
            catch (Exception ex)
			{
				Logger.Error("AssetHardwareByGroup Generator call failed {0}", _cat, ex);
                // A bare throw keeps the original stack trace.
                throw;
            }

			//2. Fill in the model table data 
			Logger.Info("Filling model table data for report...", _cat);

			SetHardwareTable(data, model.HardwareTable, _cat, false, null);

            //3. generate report on base class
            try
            {
                Logger.Info("Finalising report with base info...", _cat);

                // The binding source must point at the filled model before GenerateReport runs, so
                // the report shows the table just built.
                HardwareByGroupBindSource.DataSource = Model;
                return GenerateReport("Hardware By Group");
            }
            catch (Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }

    }
}
