/*
 * Builds a DevExpress report of encryption alerts listed under device groups. Generate picks the
 * group names from the filter, asks EncryptionAlertsAttachedToGroupReportGenerator for alerts
 * keyed by group, and turns each alert into a row of the model's EncryptionAlertsTable. It then
 * binds the model and hands off to the base GenerateReport. InitializeComponent lays out the
 * bands, whose labels bind to that table and to GroupNamesSummary, so the model must be filled and
 * bound before the base call renders it. Failures from the generator or the base call are logged
 * and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models;
using LANDETRO.SEP.Core.Reporting.Generators.EndPointControl;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl
{
    public class EncryptionAlertsAttachedToGroupDesigner : BaseReportDesigner, IReportDesigner
    {
        #region Data Members

        private  DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private System.Windows.Forms.BindingSource EncryptionAlertsAttachedToGroupBindingSource;
        private System.ComponentModel.IContainer components;
        private  DevExpress.XtraReports.UI.GroupHeaderBand GroupHeaderEncryptionAlertsAttachedToGroupGroup;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeaderGroup;
        private DevExpress.XtraReports.UI.XRLine xrLineEndGroup;
        private DevExpress.XtraReports.UI.XRLabel xrGroupSummaryLabel;
        private DevExpress.XtraReports.UI.XRLabel xrGroupLabel;
        private DevExpress.XtraReports.UI.XRLabel lblReportParam;
        private DevExpress.XtraReports.UI.DetailBand DetailEncryptionAlertsAttachedToGroup;
        private DevExpress.XtraReports.UI.XRLabel xrLabelEncryptionAlertsEntries;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDateTime;
        private DevExpress.XtraReports.UI.XRLabel xrLabelComputerName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUserName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelEncrypted;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDeviceCategory;
        private DevExpress.XtraReports.UI.XRLabel   xrLabelDeviceName;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRLine xrLineGroupFooter;
        private DevExpress.XtraReports.UI.XRLabel xrLabelValueDateTime;
        private DevExpress.XtraReports.UI.XRLabel xrLabelValueUserName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelValueComputerName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelValueDeviceName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelValueDeviceCategory;
        private DevExpress.XtraReports.UI.XRLabel xrLabelValueEncrypted;

        /// <summary>
        /// Log category passed to every Logger call in this class.
        /// </summary>
        private const string _cat = "EncryptionAlertsAttachedToGroupDesigner";

        #endregion

        /// <summary>
        /// Builds only the band layout; no model or config data is handed to the base here.
        /// </summary>
        public EncryptionAlertsAttachedToGroupDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the base a fresh, empty model together with the config data, which Generate later
        /// reads back through Model and ConfigData.
        /// </summary>
        public EncryptionAlertsAttachedToGroupDesigner(ReportConfigData configData)
        : base(new EncryptionAlertsAttachedToGroupModel(), configData)
        {
            InitializeComponent();
        }

        #region IReportDesigner Members

        public GenerateReportResult Generate()
        {
            // Both casts use as, so Model must be an EncryptionAlertsAttachedToGroupModel and
            // ConfigData.ReportFilters an EncryptionAlertsAttachedToGroupFilter; otherwise they
            // are null and the member accesses below throw.
            var model = Model as EncryptionAlertsAttachedToGroupModel;
            var filters = ConfigData.ReportFilters as EncryptionAlertsAttachedToGroupFilter;
            // A null or empty Groups list counts as no group filter, so GetGroupNames supplies the
            // names; otherwise only the chosen groups are passed to EvaluateGroupNames.
            if (filters.Groups == null || filters.Groups.Count == 0)
            {
                model.GroupNames = GetGroupNames();
            }
            else
            {
                model.GroupNames = EvaluateGroupNames(filters.Groups.ToList());
            }

            Dictionary<string, List<DeviceAccessAlert>> reportData = null;
            try
            {
                Logger.Info("Generating table data for report...", _cat);
                // Returns alerts keyed by group name; the key becomes each row's Group value.
                reportData = new EncryptionAlertsAttachedToGroupReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("EncryptionAlertsAttachedToGroup Generator call failed {0}", _cat, ex);
                // The bare throw rethrows with the original stack trace after logging, so no
                // report is produced when data retrieval fails.
                throw;
            }
            Logger.Info("Filling model table data for report...", _cat);

            // A null result is only logged, and the report is still built and bound below.
            if (reportData != null)
                foreach (var  grpResults in reportData)
                {
                    // This is declared outside the lambda but reassigned for every alert row, so
                    // it only holds the row last created.
                    EncryptionAlertsRowTableModel rowData = null;

                    grpResults.Value.ForEach(row =>
                    {
                        // Every alert gets its own row, under the group it came from, so a computer
                        // may appear several times and in more than one group.
                        rowData = null;

                        if (rowData == null)
                        {
                            // DeviceName takes the device's description and ComputerName the
                            // computer's name. Group records the dictionary key the alert came from.
                            rowData = new EncryptionAlertsRowTableModel
                            {
                                Group = grpResults.Key,
                                DeviceName = row.Description,
                                DateTime = row.Date,
                                UserName = CheckIfValueIsNull(row.UserName),
                                ComputerName = CheckIfValueIsNull(row.ComputerName),
                                DeviceCategory = CheckIfValueIsNull(row.Device.ToString()),
                                Encrypted = row.Status == AccessStatus.Encrypted,
                            };
                            // Rows are appended in dictionary order, then in list order within
                            // each group. Encrypted is true only for AccessStatus.Encrypted; every
                            // other status shows as false.
                            model.EncryptionAlertsTable.Add(rowData);
                        }
                    });
                }
            else
            {
                Logger.Info("No data returned from generator", _cat);
            }
            try
            {
                Logger.Info("Finalising report with base info...", _cat);
                // Binding must happen after the table is filled, since the detail labels read
                // EncryptionAlertsTable fields and the top header reads GroupNamesSummary from
                // this object.
                EncryptionAlertsAttachedToGroupBindingSource.DataSource = Model;
                return GenerateReport("Encryption Alerts Attached to Group");
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("Failed on base generate report {0}", _cat, ex);
               throw;
            }
        }
        #endregion

        /// <summary>
        /// The DetailReport band iterates EncryptionAlertsTable and prints one detail band per row,
        /// with the caption header at level 1 and a closing line in the footer. The top
        /// GroupHeaderGroup carries the group summary. Positions, sizes and caption texts come from
        /// the resource file through ApplyResources, and BeginInit/EndInit bracket all settings so
        /// they take effect together.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionAlertsAttachedToGroupDesigner));
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.DetailEncryptionAlertsAttachedToGroup = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLabelValueDateTime = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelValueUserName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelValueComputerName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelValueDeviceName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelValueDeviceCategory = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelValueEncrypted = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeaderEncryptionAlertsAttachedToGroupGroup = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLabelDeviceCategory = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelDeviceName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelEncryptionAlertsEntries = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelDateTime = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelComputerName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelUserName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelEncrypted = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.xrLineGroupFooter = new DevExpress.XtraReports.UI.XRLine();
            this.EncryptionAlertsAttachedToGroupBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.GroupHeaderGroup = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLineEndGroup = new DevExpress.XtraReports.UI.XRLine();
            this.xrGroupSummaryLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.xrGroupLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.lblReportParam = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.EncryptionAlertsAttachedToGroupBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetailEncryptionAlertsAttachedToGroup
            , this.GroupHeaderEncryptionAlertsAttachedToGroupGroup
            , this.GroupFooter1});
            this.DetailReport.DataMember = "EncryptionAlertsTable";
            this.DetailReport.DataSource = this.EncryptionAlertsAttachedToGroupBindingSource;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // DetailEncryptionAlertsAttachedToGroup
            // 
            this.DetailEncryptionAlertsAttachedToGroup.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabelValueDateTime,
            this.xrLabelValueUserName,
            this.xrLabelValueComputerName,
            this.xrLabelValueDeviceName,
            this.xrLabelValueDeviceCategory,
            this.xrLabelValueEncrypted});
            resources.ApplyResources(this.DetailEncryptionAlertsAttachedToGroup, "DetailEncryptionAlertsAttachedToGroup");
            this.DetailEncryptionAlertsAttachedToGroup.Name = "DetailEncryptionAlertsAttachedToGroup";
            // 
            // xrLabelValueDateTime
            // 
            this.xrLabelValueDateTime.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.DateTime")});
            resources.ApplyResources(this.xrLabelValueDateTime, "xrLabelValueDateTime");
            this.xrLabelValueDateTime.Name = "xrLabelValueDateTime";
            this.xrLabelValueDateTime.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelValueDateTime.StylePriority.UseFont = false;
            this.xrLabelValueDateTime.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelValueUserName
            // 
            this.xrLabelValueUserName.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.UserName")});
            resources.ApplyResources(this.xrLabelValueUserName, "xrLabelValueUserName");
            this.xrLabelValueUserName.Name = "xrLabelValueUserName";
            this.xrLabelValueUserName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelValueUserName.StylePriority.UseFont = false;
            this.xrLabelValueUserName.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelValueComputerName
            // 
            this.xrLabelValueComputerName.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.ComputerName")});
            resources.ApplyResources(this.xrLabelValueComputerName, "xrLabelValueComputerName");
            this.xrLabelValueComputerName.Name = "xrLabelValueComputerName";
            this.xrLabelValueComputerName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelValueComputerName.StylePriority.UseFont = false;
            // 
            // xrLabelValueDeviceName
            // 
            this.xrLabelValueDeviceName.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.DeviceName")});
            resources.ApplyResources(this.xrLabelValueDeviceName, "xrLabelValueDeviceName");
            this.xrLabelValueDeviceName.Name = "xrLabelValueDeviceName";
            this.xrLabelValueDeviceName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelValueDeviceName.StylePriority.UseFont = false;
            // 
            // xrLabelValueDeviceCategory
            // 
            this.xrLabelValueDeviceCategory.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.DeviceCategory")});
            resources.ApplyResources(this.xrLabelValueDeviceCategory, "xrLabelValueDeviceCategory");
            this.xrLabelValueDeviceCategory.Name = "xrLabelValueDeviceCategory";
            this.xrLabelValueDeviceCategory.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelValueDeviceCategory.StylePriority.UseFont = false;
            this.xrLabelValueDeviceCategory.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelValueEncrypted
            // 
            this.xrLabelValueEncrypted.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.Encrypted")});
            resources.ApplyResources(this.xrLabelValueEncrypted, "xrLabelValueEncrypted");
            this.xrLabelValueEncrypted.Name = "xrLabelValueEncrypted";
            this.xrLabelValueEncrypted.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelValueEncrypted.StylePriority.UseFont = false;
            this.xrLabelValueEncrypted.StylePriority.UseTextAlignment = false;
            // 
            // GroupHeaderEncryptionAlertsAttachedToGroupGroup
            // 
            this.GroupHeaderEncryptionAlertsAttachedToGroupGroup.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabelDeviceCategory,
            this.xrLabelDeviceName,
            this.xrLabelEncryptionAlertsEntries,
            this.xrLabelDateTime,
            this.xrLabelComputerName,
            this.xrLabelUserName,
            this.xrLabelEncrypted});
            resources.ApplyResources(this.GroupHeaderEncryptionAlertsAttachedToGroupGroup, "GroupHeaderEncryptionAlertsAttachedToGroupGroup");
            this.GroupHeaderEncryptionAlertsAttachedToGroupGroup.Level = 1;
            this.GroupHeaderEncryptionAlertsAttachedToGroupGroup.Name = "GroupHeaderEncryptionAlertsAttachedToGroupGroup";
            // 
            // xrLabelDeviceCategory
            // 
            resources.ApplyResources(this.xrLabelDeviceCategory, "xrLabelDeviceCategory");
            this.xrLabelDeviceCategory.Name = "xrLabelDeviceCategory";
            this.xrLabelDeviceCategory.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelDeviceCategory.StylePriority.UseBackColor = false;
            this.xrLabelDeviceCategory.StylePriority.UseBorderColor = false;
            this.xrLabelDeviceCategory.StylePriority.UseFont = false;
            this.xrLabelDeviceCategory.StylePriority.UseForeColor = false;
            this.xrLabelDeviceCategory.StylePriority.UsePadding = false;
            this.xrLabelDeviceCategory.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelDeviceName
            // 
            resources.ApplyResources(this.xrLabelDeviceName, "xrLabelDeviceName");
            this.xrLabelDeviceName.Name = "xrLabelDeviceName";
            this.xrLabelDeviceName.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelDeviceName.StylePriority.UseBackColor = false;
            this.xrLabelDeviceName.StylePriority.UseBorderColor = false;
            this.xrLabelDeviceName.StylePriority.UseFont = false;
            this.xrLabelDeviceName.StylePriority.UseForeColor = false;
            this.xrLabelDeviceName.StylePriority.UsePadding = false;
            this.xrLabelDeviceName.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelEncryptionAlertsEntries
            // 
            resources.ApplyResources(this.xrLabelEncryptionAlertsEntries, "xrLabelEncryptionAlertsEntries");
            this.xrLabelEncryptionAlertsEntries.Name = "xrLabelEncryptionAlertsEntries";
            this.xrLabelEncryptionAlertsEntries.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 0, 0, 0, 100F);
            this.xrLabelEncryptionAlertsEntries.StylePriority.UseFont = false;
            this.xrLabelEncryptionAlertsEntries.StylePriority.UseForeColor = false;
            this.xrLabelEncryptionAlertsEntries.StylePriority.UsePadding = false;
            this.xrLabelEncryptionAlertsEntries.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelDateTime
            // 
            resources.ApplyResources(this.xrLabelDateTime, "xrLabelDateTime");
            this.xrLabelDateTime.Name = "xrLabelDateTime";
            this.xrLabelDateTime.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelDateTime.StylePriority.UseBackColor = false;
            this.xrLabelDateTime.StylePriority.UseBorderColor = false;
            this.xrLabelDateTime.StylePriority.UseFont = false;
            this.xrLabelDateTime.StylePriority.UseForeColor = false;
            this.xrLabelDateTime.StylePriority.UsePadding = false;
            this.xrLabelDateTime.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelComputerName
            // 
            resources.ApplyResources(this.xrLabelComputerName, "xrLabelComputerName");
            this.xrLabelComputerName.Name = "xrLabelComputerName";
            this.xrLabelComputerName.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelComputerName.StylePriority.UseBackColor = false;
            this.xrLabelComputerName.StylePriority.UseBorderColor = false;
            this.xrLabelComputerName.StylePriority.UseFont = false;
            this.xrLabelComputerName.StylePriority.UseForeColor = false;
            this.xrLabelComputerName.StylePriority.UsePadding = false;
            this.xrLabelComputerName.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelUserName
            // 
            resources.ApplyResources(this.xrLabelUserName, "xrLabelUserName");
            this.xrLabelUserName.Name = "xrLabelUserName";
            this.xrLabelUserName.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelUserName.StylePriority.UseBackColor = false;
            this.xrLabelUserName.StylePriority.UseBorderColor = false;
            this.xrLabelUserName.StylePriority.UseFont = false;
            this.xrLabelUserName.StylePriority.UseForeColor = false;
            this.xrLabelUserName.StylePriority.UsePadding = false;
            this.xrLabelUserName.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelEncrypted
            // 
            resources.ApplyResources(this.xrLabelEncrypted, "xrLabelEncrypted");
            this.xrLabelEncrypted.Name = "xrLabelEncrypted";
            this.xrLabelEncrypted.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelEncrypted.StylePriority.UseBackColor = false;
            this.xrLabelEncrypted.StylePriority.UseBorderColor = false;
            this.xrLabelEncrypted.StylePriority.UseFont = false;
            this.xrLabelEncrypted.StylePriority.UseForeColor = false;
            this.xrLabelEncrypted.StylePriority.UsePadding = false;
            this.xrLabelEncrypted.StylePriority.UseTextAlignment = false;
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLineGroupFooter});
            resources.ApplyResources(this.GroupFooter1, "GroupFooter1");
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // xrLineGroupFooter
            // 
            resources.ApplyResources(this.xrLineGroupFooter, "xrLineGroupFooter");
            this.xrLineGroupFooter.Name = "xrLineGroupFooter";
            this.xrLineGroupFooter.StylePriority.UseForeColor = false;
            // 
            // EncryptionAlertsAttachedToGroupBindingSource
            // 
            this.EncryptionAlertsAttachedToGroupBindingSource.DataSource = typeof(LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models.EncryptionAlertsAttachedToGroupModel);
            // 
            // GroupHeaderGroup
            // 
            this.GroupHeaderGroup.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLineEndGroup,
            this.xrGroupSummaryLabel,
            this.xrGroupLabel,
            this.lblReportParam});
            resources.ApplyResources(this.GroupHeaderGroup, "GroupHeaderGroup");
            this.GroupHeaderGroup.Name = "GroupHeaderGroup";
            // 
            // xrLineEndGroup
            // 
            resources.ApplyResources(this.xrLineEndGroup, "xrLineEndGroup");
            this.xrLineEndGroup.BorderWidth = 1F;
            this.xrLineEndGroup.Name = "xrLineEndGroup";
            this.xrLineEndGroup.StylePriority.UseBackColor = false;
            this.xrLineEndGroup.StylePriority.UseBorderColor = false;
            this.xrLineEndGroup.StylePriority.UseBorderWidth = false;
            this.xrLineEndGroup.StylePriority.UseForeColor = false;
            // 
            // xrGroupSummaryLabel
            // 
            this.xrGroupSummaryLabel.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "GroupNamesSummary")});
            resources.ApplyResources(this.xrGroupSummaryLabel, "xrGroupSummaryLabel");
            this.xrGroupSummaryLabel.Name = "xrGroupSummaryLabel";
            this.xrGroupSummaryLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrGroupSummaryLabel.StylePriority.UseFont = false;
            this.xrGroupSummaryLabel.StylePriority.UseForeColor = false;
            this.xrGroupSummaryLabel.StylePriority.UsePadding = false;
            // 
            // xrGroupLabel
            // 
            resources.ApplyResources(this.xrGroupLabel, "xrGroupLabel");
            this.xrGroupLabel.Name = "xrGroupLabel";
            this.xrGroupLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrGroupLabel.StylePriority.UseFont = false;
            this.xrGroupLabel.StylePriority.UseForeColor = false;
            this.xrGroupLabel.StylePriority.UsePadding = false;
            // 
            // lblReportParam
            // 
            resources.ApplyResources(this.lblReportParam, "lblReportParam");
            this.lblReportParam.Name = "lblReportParam";
            this.lblReportParam.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblReportParam.StylePriority.UseFont = false;
            this.lblReportParam.StylePriority.UseForeColor = false;
            this.lblReportParam.StylePriority.UsePadding = false;
            // 
            // EncryptionAlertsAttachedToGroupDesigner
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetailReport,
            this.GroupHeaderGroup});
            this.DataSource = this.EncryptionAlertsAttachedToGroupBindingSource;
            resources.ApplyResources(this, "$this");
            this.Version = "15.1";
            this.Controls.SetChildIndex(this.GroupHeaderGroup, 0);
            this.Controls.SetChildIndex(this.DetailReport, 0);
            ((System.ComponentModel.ISupportInitialize)(this.EncryptionAlertsAttachedToGroupBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
