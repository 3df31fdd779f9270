using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Utils;
using DevExpress.XtraReports.UI;
using DevExpress.XtraCharts;
using System.Drawing;
using DevExpress.XtraPrinting;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement
{
    public class NetworkPatchStatusDesigner : BaseReportDesigner, IReportDesigner
    {
        #region Member Variables
        private BindingSource NetworkPtcDataSource;
        private GroupHeaderBand GroupHeader1;
        private GroupHeaderBand GroupHeader2;
        private DetailReportBand DetailReport;
        private DetailBand Detail1;
        private GroupHeaderBand GroupHeader3;
        private XRLabel xrLabel1;
        private XRLabel xrLblDevName;
        private XRLabel xrLblIPAdd;
        private XRLabel xrLblOS;
        private XRLabel xrLblInstalled;
        private XRLabel xrLblMissing;
        private XRLabel xrLblFailed;
        private XRLabel xrLabel2;
        private XRLabel xrLblNameDetail;
        private XRLabel xrLblIPDetail;
        private XRLabel xrLblOSDetail;
        private XRLabel xrLblInstalledDetail;
        private XRLabel xrLblMissingDetail;
        private XRLabel xrLblFailedDetail;
        private XRLabel xrLblIgnoredDetail;
        private XRChart xrInstalledLineChart;
        private XRChart xrStatusPieChart;
        private XRChart xrMissingPieChart;
        private System.ComponentModel.IContainer components = null;
        #endregion

        private const string _cat = "NetworkPatchStatusDesigner";

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.NetworkPtcDataSource = new System.Windows.Forms.BindingSource(this.components);
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrInstalledLineChart = new DevExpress.XtraReports.UI.XRChart();
            this.GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrStatusPieChart = new DevExpress.XtraReports.UI.XRChart();
            this.xrMissingPieChart = new DevExpress.XtraReports.UI.XRChart();
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLblNameDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblIPDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblOSDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblInstalledDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblMissingDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblFailedDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblIgnoredDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeader3 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLblDevName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblIPAdd = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblOS = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblInstalled = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblMissing = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblFailed = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.NetworkPtcDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrInstalledLineChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrStatusPieChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrMissingPieChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // NetworkPtcDataSource
            // 
            this.NetworkPtcDataSource.DataSource = typeof(LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models.NetworkPatchStatusModel);
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrInstalledLineChart});
            this.GroupHeader1.HeightF = 243.75F;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // xrInstalledLineChart
            // 
            this.xrInstalledLineChart.AppearanceNameSerializable = "Pastel Kit";
            this.xrInstalledLineChart.BorderColor = System.Drawing.Color.Black;
            this.xrInstalledLineChart.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrInstalledLineChart.Legend.Visibility = DevExpress.Utils.DefaultBoolean.True;
            this.xrInstalledLineChart.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 0F);
            this.xrInstalledLineChart.Name = "xrInstalledLineChart";
            this.xrInstalledLineChart.PaletteName = "Office 2013";
            this.xrInstalledLineChart.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.xrInstalledLineChart.SizeF = new System.Drawing.SizeF(649.8892F, 243.75F);
            // 
            // GroupHeader2
            // 
            this.GroupHeader2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrStatusPieChart,
            this.xrMissingPieChart});
            this.GroupHeader2.HeightF = 243.75F;
            this.GroupHeader2.Level = 1;
            this.GroupHeader2.Name = "GroupHeader2";
            // 
            // xrStatusPieChart
            // 
            this.xrStatusPieChart.AppearanceNameSerializable = "Pastel Kit";
            this.xrStatusPieChart.BorderColor = System.Drawing.Color.Black;
            this.xrStatusPieChart.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrStatusPieChart.Legend.Visibility = DevExpress.Utils.DefaultBoolean.True;
            this.xrStatusPieChart.LocationFloat = new DevExpress.Utils.PointFloat(324.9556F, 0F);
            this.xrStatusPieChart.Name = "xrStatusPieChart";
            this.xrStatusPieChart.PaletteName = "Office 2013";
            this.xrStatusPieChart.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.xrStatusPieChart.SizeF = new System.Drawing.SizeF(324.9556F, 243.75F);
            // 
            // xrMissingPieChart
            // 
            this.xrMissingPieChart.AppearanceNameSerializable = "Pastel Kit";
            this.xrMissingPieChart.BorderColor = System.Drawing.Color.Black;
            this.xrMissingPieChart.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrMissingPieChart.Legend.Visibility = DevExpress.Utils.DefaultBoolean.True;
            this.xrMissingPieChart.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrMissingPieChart.Name = "xrMissingPieChart";
            this.xrMissingPieChart.PaletteName = "Office 2013";
            this.xrMissingPieChart.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.xrMissingPieChart.SizeF = new System.Drawing.SizeF(324.9556F, 243.75F);
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1,
            this.GroupHeader3});
            this.DetailReport.DataMember = "SummaryPatchTable";
            this.DetailReport.DataSource = this.NetworkPtcDataSource;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLblNameDetail,
            this.xrLblIPDetail,
            this.xrLblOSDetail,
            this.xrLblInstalledDetail,
            this.xrLblMissingDetail,
            this.xrLblFailedDetail,
            this.xrLblIgnoredDetail});
            this.Detail1.HeightF = 32.29167F;
            this.Detail1.Name = "Detail1";
            // 
            // xrLblNameDetail
            // 
            this.xrLblNameDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.DeviceName")});
            this.xrLblNameDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLblNameDetail.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 0F);
            this.xrLblNameDetail.Name = "xrLblNameDetail";
            this.xrLblNameDetail.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblNameDetail.SizeF = new System.Drawing.SizeF(100F, 23F);
            this.xrLblNameDetail.StylePriority.UseFont = false;
            this.xrLblNameDetail.StylePriority.UsePadding = false;
            this.xrLblNameDetail.StylePriority.UseTextAlignment = false;
            this.xrLblNameDetail.Text = "xrLblNameDetail";
            this.xrLblNameDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblIPDetail
            // 
            this.xrLblIPDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.IPAddress")});
            this.xrLblIPDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLblIPDetail.LocationFloat = new DevExpress.Utils.PointFloat(100.0221F, 0F);
            this.xrLblIPDetail.Name = "xrLblIPDetail";
            this.xrLblIPDetail.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblIPDetail.SizeF = new System.Drawing.SizeF(84.99419F, 23F);
            this.xrLblIPDetail.StylePriority.UseFont = false;
            this.xrLblIPDetail.StylePriority.UsePadding = false;
            this.xrLblIPDetail.StylePriority.UseTextAlignment = false;
            this.xrLblIPDetail.Text = "xrLblIPDetail";
            this.xrLblIPDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblOSDetail
            // 
            this.xrLblOSDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.OS")});
            this.xrLblOSDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLblOSDetail.LocationFloat = new DevExpress.Utils.PointFloat(185.0163F, 0F);
            this.xrLblOSDetail.Name = "xrLblOSDetail";
            this.xrLblOSDetail.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblOSDetail.SizeF = new System.Drawing.SizeF(241.0918F, 23F);
            this.xrLblOSDetail.StylePriority.UseFont = false;
            this.xrLblOSDetail.StylePriority.UsePadding = false;
            this.xrLblOSDetail.StylePriority.UseTextAlignment = false;
            this.xrLblOSDetail.Text = "xrLblOSDetail";
            this.xrLblOSDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblInstalledDetail
            // 
            this.xrLblInstalledDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.InstalledCount")});
            this.xrLblInstalledDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLblInstalledDetail.LocationFloat = new DevExpress.Utils.PointFloat(426.108F, 0F);
            this.xrLblInstalledDetail.Name = "xrLblInstalledDetail";
            this.xrLblInstalledDetail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblInstalledDetail.SizeF = new System.Drawing.SizeF(61.45834F, 23F);
            this.xrLblInstalledDetail.StylePriority.UseFont = false;
            this.xrLblInstalledDetail.StylePriority.UsePadding = false;
            this.xrLblInstalledDetail.StylePriority.UseTextAlignment = false;
            this.xrLblInstalledDetail.Text = "xrLblInstalledDetail";
            this.xrLblInstalledDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblMissingDetail
            // 
            this.xrLblMissingDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.MissingCount")});
            this.xrLblMissingDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLblMissingDetail.LocationFloat = new DevExpress.Utils.PointFloat(487.5664F, 0F);
            this.xrLblMissingDetail.Name = "xrLblMissingDetail";
            this.xrLblMissingDetail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblMissingDetail.SizeF = new System.Drawing.SizeF(56.71103F, 23F);
            this.xrLblMissingDetail.StylePriority.UseFont = false;
            this.xrLblMissingDetail.StylePriority.UsePadding = false;
            this.xrLblMissingDetail.StylePriority.UseTextAlignment = false;
            this.xrLblMissingDetail.Text = "xrLblMissingDetail";
            this.xrLblMissingDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblFailedDetail
            // 
            this.xrLblFailedDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.FailedCount")});
            this.xrLblFailedDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLblFailedDetail.LocationFloat = new DevExpress.Utils.PointFloat(544.2773F, 0F);
            this.xrLblFailedDetail.Name = "xrLblFailedDetail";
            this.xrLblFailedDetail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblFailedDetail.SizeF = new System.Drawing.SizeF(47.43372F, 23F);
            this.xrLblFailedDetail.StylePriority.UseFont = false;
            this.xrLblFailedDetail.StylePriority.UsePadding = false;
            this.xrLblFailedDetail.StylePriority.UseTextAlignment = false;
            this.xrLblFailedDetail.Text = "xrLblFailedDetail";
            this.xrLblFailedDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblIgnoredDetail
            // 
            this.xrLblIgnoredDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.IgnoredCount")});
            this.xrLblIgnoredDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLblIgnoredDetail.LocationFloat = new DevExpress.Utils.PointFloat(591.711F, 0F);
            this.xrLblIgnoredDetail.Name = "xrLblIgnoredDetail";
            this.xrLblIgnoredDetail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblIgnoredDetail.SizeF = new System.Drawing.SizeF(58.26691F, 23F);
            this.xrLblIgnoredDetail.StylePriority.UseFont = false;
            this.xrLblIgnoredDetail.StylePriority.UsePadding = false;
            this.xrLblIgnoredDetail.StylePriority.UseTextAlignment = false;
            this.xrLblIgnoredDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // GroupHeader3
            // 
            this.GroupHeader3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLblDevName,
            this.xrLblIPAdd,
            this.xrLblOS,
            this.xrLblInstalled,
            this.xrLblMissing,
            this.xrLblFailed,
            this.xrLabel2,
            this.xrLabel1});
            this.GroupHeader3.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
            new DevExpress.XtraReports.UI.GroupField("Group", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
            this.GroupHeader3.HeightF = 69.79169F;
            this.GroupHeader3.Name = "GroupHeader3";
            // 
            // xrLblDevName
            // 
            this.xrLblDevName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblDevName.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblDevName.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblDevName.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblDevName.ForeColor = System.Drawing.Color.White;
            this.xrLblDevName.LocationFloat = new DevExpress.Utils.PointFloat(0F, 32.99999F);
            this.xrLblDevName.Name = "xrLblDevName";
            this.xrLblDevName.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblDevName.SizeF = new System.Drawing.SizeF(89.60546F, 36.79169F);
            this.xrLblDevName.StylePriority.UseBackColor = false;
            this.xrLblDevName.StylePriority.UseBorderColor = false;
            this.xrLblDevName.StylePriority.UseBorders = false;
            this.xrLblDevName.StylePriority.UseFont = false;
            this.xrLblDevName.StylePriority.UseForeColor = false;
            this.xrLblDevName.StylePriority.UsePadding = false;
            this.xrLblDevName.StylePriority.UseTextAlignment = false;
            this.xrLblDevName.Text = "Device Name";
            this.xrLblDevName.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblIPAdd
            // 
            this.xrLblIPAdd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblIPAdd.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblIPAdd.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblIPAdd.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblIPAdd.ForeColor = System.Drawing.Color.White;
            this.xrLblIPAdd.LocationFloat = new DevExpress.Utils.PointFloat(89.60546F, 32.99999F);
            this.xrLblIPAdd.Name = "xrLblIPAdd";
            this.xrLblIPAdd.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblIPAdd.SizeF = new System.Drawing.SizeF(84.99418F, 36.79167F);
            this.xrLblIPAdd.StylePriority.UseBackColor = false;
            this.xrLblIPAdd.StylePriority.UseBorderColor = false;
            this.xrLblIPAdd.StylePriority.UseBorders = false;
            this.xrLblIPAdd.StylePriority.UseFont = false;
            this.xrLblIPAdd.StylePriority.UseForeColor = false;
            this.xrLblIPAdd.StylePriority.UsePadding = false;
            this.xrLblIPAdd.StylePriority.UseTextAlignment = false;
            this.xrLblIPAdd.Text = "IP Address";
            this.xrLblIPAdd.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblOS
            // 
            this.xrLblOS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblOS.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblOS.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblOS.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblOS.ForeColor = System.Drawing.Color.White;
            this.xrLblOS.LocationFloat = new DevExpress.Utils.PointFloat(174.5996F, 32.99999F);
            this.xrLblOS.Name = "xrLblOS";
            this.xrLblOS.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblOS.SizeF = new System.Drawing.SizeF(251.5085F, 36.79169F);
            this.xrLblOS.StylePriority.UseBackColor = false;
            this.xrLblOS.StylePriority.UseBorderColor = false;
            this.xrLblOS.StylePriority.UseBorders = false;
            this.xrLblOS.StylePriority.UseFont = false;
            this.xrLblOS.StylePriority.UseForeColor = false;
            this.xrLblOS.StylePriority.UsePadding = false;
            this.xrLblOS.StylePriority.UseTextAlignment = false;
            this.xrLblOS.Text = "Operating System";
            this.xrLblOS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblInstalled
            // 
            this.xrLblInstalled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblInstalled.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblInstalled.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblInstalled.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblInstalled.ForeColor = System.Drawing.Color.White;
            this.xrLblInstalled.LocationFloat = new DevExpress.Utils.PointFloat(426.108F, 32.99999F);
            this.xrLblInstalled.Name = "xrLblInstalled";
            this.xrLblInstalled.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblInstalled.SizeF = new System.Drawing.SizeF(61.45834F, 36.79169F);
            this.xrLblInstalled.StylePriority.UseBackColor = false;
            this.xrLblInstalled.StylePriority.UseBorderColor = false;
            this.xrLblInstalled.StylePriority.UseBorders = false;
            this.xrLblInstalled.StylePriority.UseFont = false;
            this.xrLblInstalled.StylePriority.UseForeColor = false;
            this.xrLblInstalled.StylePriority.UsePadding = false;
            this.xrLblInstalled.StylePriority.UseTextAlignment = false;
            this.xrLblInstalled.Text = "Installed";
            this.xrLblInstalled.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblMissing
            // 
            this.xrLblMissing.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblMissing.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblMissing.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblMissing.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblMissing.ForeColor = System.Drawing.Color.White;
            this.xrLblMissing.LocationFloat = new DevExpress.Utils.PointFloat(487.5664F, 32.99999F);
            this.xrLblMissing.Name = "xrLblMissing";
            this.xrLblMissing.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblMissing.SizeF = new System.Drawing.SizeF(56.71103F, 36.79169F);
            this.xrLblMissing.StylePriority.UseBackColor = false;
            this.xrLblMissing.StylePriority.UseBorderColor = false;
            this.xrLblMissing.StylePriority.UseBorders = false;
            this.xrLblMissing.StylePriority.UseFont = false;
            this.xrLblMissing.StylePriority.UseForeColor = false;
            this.xrLblMissing.StylePriority.UsePadding = false;
            this.xrLblMissing.StylePriority.UseTextAlignment = false;
            this.xrLblMissing.Text = "Missing";
            this.xrLblMissing.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblFailed
            // 
            this.xrLblFailed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblFailed.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblFailed.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblFailed.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblFailed.ForeColor = System.Drawing.Color.White;
            this.xrLblFailed.LocationFloat = new DevExpress.Utils.PointFloat(544.2773F, 32.99999F);
            this.xrLblFailed.Name = "xrLblFailed";
            this.xrLblFailed.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblFailed.SizeF = new System.Drawing.SizeF(47.43365F, 36.79167F);
            this.xrLblFailed.StylePriority.UseBackColor = false;
            this.xrLblFailed.StylePriority.UseBorderColor = false;
            this.xrLblFailed.StylePriority.UseBorders = false;
            this.xrLblFailed.StylePriority.UseFont = false;
            this.xrLblFailed.StylePriority.UseForeColor = false;
            this.xrLblFailed.StylePriority.UsePadding = false;
            this.xrLblFailed.StylePriority.UseTextAlignment = false;
            this.xrLblFailed.Text = "Failed";
            this.xrLblFailed.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel2
            // 
            this.xrLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLabel2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLabel2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLabel2.ForeColor = System.Drawing.Color.White;
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(591.711F, 32.99999F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(58.26678F, 36.79167F);
            this.xrLabel2.StylePriority.UseBackColor = false;
            this.xrLabel2.StylePriority.UseBorderColor = false;
            this.xrLabel2.StylePriority.UseBorders = false;
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseForeColor = false;
            this.xrLabel2.StylePriority.UsePadding = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "Ignored";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel1
            // 
            this.xrLabel1.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.Group")});
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 9.999974F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(100F, 23F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.Text = "xrLabel1";
            // 
            // NetworkPatchStatusDesigner
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.GroupHeader1,
            this.GroupHeader2,
            this.DetailReport});
            this.DataSource = this.NetworkPtcDataSource;
            this.Version = "15.1";
            this.Controls.SetChildIndex(this.DetailReport, 0);
            this.Controls.SetChildIndex(this.GroupHeader2, 0);
            this.Controls.SetChildIndex(this.GroupHeader1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.NetworkPtcDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrInstalledLineChart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrStatusPieChart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrMissingPieChart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
        #region Constructors
        public NetworkPatchStatusDesigner()
        {
            InitializeComponent();
        }
        public NetworkPatchStatusDesigner(ReportConfigData configData)
            : base(new NetworkPatchStatusModel(), configData)
        {
            InitializeComponent();
        }
        #endregion

        #region Report Generation

        public GenerateReportResult Generate()
        {
            try
            {
                var dataModel = Model as NetworkPatchStatusModel;
                // for the first type of data we need for summary table and first donut chart
                Dictionary<string, List<PatchInfo>> results = null;

                // call report generator to get results in usable format for model
                try
                {
                    Logger.Info("Generating table data for report...", _cat);
                    results = new NetworkPatchStatusReportGenerator(this.ConfigData).GenerateReportInfo();
                }
                catch(Exception ex)
                {
                    Logger.Error("PatchStatusReport Generator call failed {0}", _cat, ex);
                    throw;
                }

                // fill model with correct data
                Logger.Info("Filling model table data for report...", _cat);
                dataModel.FoundDateFrom = this.ConfigData.ReportFilters.FromDate.Value;
                dataModel.FoundDateTo = this.ConfigData.ReportFilters.ToDate.Value;
                dataModel.GroupNames = null;

                // create a new summary row to fill different fields as lookup for returned results
                SummaryPatchRowModel sumRow = null;

                // counters for donut chart display
                int totalApproved = 0, totalIgnored = 0, totalInstalled = 0, totalFailed = 0, totalMissing = 0;
                int totalHigh = 0, totalLow = 0, totalMedium = 0, totalCritical = 0, totalUndefined = 0;
                    

                if (results != null)
                {
                    foreach (var grpResults in results)
                    {
                        grpResults.Value.ForEach(patchInfo =>
                        {
                            // try to find existing row for the Device in the summary
                            sumRow = dataModel.SummaryPatchTable.FirstOrDefault(sumPathRow => sumPathRow.DeviceName == patchInfo.Hostname);
                            // if no match found we need to create new summary row
                            if (sumRow == null)
                            {
                                sumRow = new SummaryPatchRowModel()
                                {
                                    Group = grpResults.Key,
                                    DeviceName = patchInfo.Hostname,
                                    IPAddress = patchInfo.IPAddress,
                                    OS = patchInfo.OS
                                };

                                // add row to data model
                                dataModel.SummaryPatchTable.Add(sumRow);
                            }

                            // need to look for impact of patch
                            if (patchInfo.Status == PatchStatus.Missing || patchInfo.Status == PatchStatus.Approved)
                            switch (patchInfo.Impact)
                            {
                                case PatchImpact.Critical:
                                    totalCritical++;
                                    break;
                                case PatchImpact.Important:
                                    totalHigh++;
                                    break;
                                case PatchImpact.Low:
                                    totalLow++;
                                    break;
                                case PatchImpact.Moderate:
                                    totalMedium++;
                                    break;
                                case PatchImpact.Undefined:
                                    totalUndefined++;
                                    break;
                            }
                                    
                            // need to add to relevent total/summary count depending on status of patch
                            switch (patchInfo.Status)
                            {
                                case PatchStatus.Approved:
                                    totalApproved++;
                                    totalMissing++;
                                    break;
                                case PatchStatus.Failed:
                                    totalFailed++;
                                    sumRow.FailedCount++;
                                    break;
                                case PatchStatus.Ignored:
                                    totalIgnored++;
                                    sumRow.IgnoredCount++;
                                    break;
                                case PatchStatus.Installed:
                                    totalInstalled++;
                                    sumRow.InstalledCount++;
                                    break;
                                case PatchStatus.Missing:
                                    totalMissing++;
                                    sumRow.MissingCount++;
                                    break;
                            }
                        });
                    }
                }
                else
                {
                    Logger.Info("No data returned from generator", _cat);
                }

                // fill donut chart data
                dataModel.MissingPatchesDonutData.Add(new MissingPatchesDonutModel { MissingPatch = "High", MissingPatchValue = totalHigh });
                dataModel.MissingPatchesDonutData.Add(new MissingPatchesDonutModel { MissingPatch = "Low", MissingPatchValue = totalLow });
                dataModel.MissingPatchesDonutData.Add(new MissingPatchesDonutModel { MissingPatch = "Medium", MissingPatchValue = totalMedium });
                dataModel.MissingPatchesDonutData.Add(new MissingPatchesDonutModel { MissingPatch = "Critical", MissingPatchValue = totalCritical });
                dataModel.MissingPatchesDonutData.Add(new MissingPatchesDonutModel { MissingPatch = "Undefined", MissingPatchValue = totalUndefined });

                dataModel.PatchStatusDonutData.Add(new PatchStatusDonutModel { Status = "Failed", StatusValue = totalFailed });
                dataModel.PatchStatusDonutData.Add(new PatchStatusDonutModel { Status = "Installed", StatusValue = totalInstalled });
                dataModel.PatchStatusDonutData.Add(new PatchStatusDonutModel { Status = "Missing", StatusValue = totalMissing });
                dataModel.PatchStatusDonutData.Add(new PatchStatusDonutModel { Status = "Ignored", StatusValue = totalIgnored });
                dataModel.PatchStatusDonutData.Add(new PatchStatusDonutModel { Status = "Approved", StatusValue = totalApproved });

                Logger.Info("Initialising donut chart info...", _cat);
                CreateChartMissing(dataModel.MissingPatchesDonutData);
                CreateChartPatch(dataModel.PatchStatusDonutData);

                // for the second type of data we need for our line chart info
                Dictionary<string, List<PatchSummary>> lineChartResults = null;

                // call report generator to get results in usable format for model
                try
                {
                    Logger.Info("Generating line chart data for report...", _cat);
                    lineChartResults = new NetworkPatchStatusLineChartReportGenerator(this.ConfigData).GenerateReportInfo();
                }
                catch (Exception qex)
                {
                    Logger.Error("NetworkPatchStatusLineChart Generator call failed {0}", _cat, qex);
                    throw;
                }

                // fill model with correct data
                Logger.Info("Filling line chart model data for report...", _cat);

                if (lineChartResults!= null && lineChartResults.Count == 1)
                {
                    lineChartResults.First().Value.ForEach(patchSumm =>
                    {
                        dataModel.InstalledPatchesLineData.Add(new InsMissPatchesLineModel { Date = patchSumm.Date, Value = patchSumm.TotalInstalled });
                        dataModel.MissingPatchesLineData.Add(new InsMissPatchesLineModel { Date = patchSumm.Date, Value = patchSumm.TotalMissing });                        
                    });
                }

                else
                {
                    Logger.Info("No data returned from line chart generator", _cat);
                }

                Logger.Info("Initialising line chart info...", _cat);
                CreateLineChart(dataModel.InstalledPatchesLineData, true);
                CreateLineChart(dataModel.MissingPatchesLineData, false);
                
                this.NetworkPtcDataSource.DataSource = dataModel;
            }
            catch(Exception ex)
            {
                Logger.Error("Failed creating report {0}", _cat, ex);
                throw;
            }
            
            try
            {
                // fill the rest of the report with base function from BaseReport
                Logger.Info("Finalising report with base info...", _cat);
                return this.GenerateReport("Network Patch Status Report");
            }
            catch(Exception ex)
            {
                Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }
        #endregion

        #region Private Methods

        private void CreateChartMissing(List<MissingPatchesDonutModel> chartData)
        {
            this.xrMissingPieChart.DataSource = chartData;
            Series series = new Series("My Series", ViewType.Pie);
            this.xrMissingPieChart.Series.Add(series);

            series.ArgumentDataMember = "MissingPatch";
            series.ValueDataMembers.AddRange(new string[] { "MissingPatchValue" });
            series.LegendTextPattern = "{A}";
        }

        private void CreateChartPatch(List<PatchStatusDonutModel> chartData)
        {
            this.xrStatusPieChart.DataSource = chartData;
            Series series = new Series("My Series", ViewType.Pie);
            this.xrStatusPieChart.Series.Add(series);

            series.ArgumentDataMember = "Status";
            series.ValueDataMembers.AddRange(new string[] { "StatusValue" });
            series.LegendTextPattern = "{A}";
        }

        private void CreateLineChart(List<InsMissPatchesLineModel> chartData, bool installed)
        {
            var installedString = "Installed Patches";
            if (!installed) { installedString = "Missing Patches"; }

            Series seriesLine = new Series(installedString, ViewType.Line);
            foreach(var row in chartData)
            {
                seriesLine.Points.Add(new SeriesPoint(row.Date, Convert.ToDouble(row.Value)));
            }
            
            xrInstalledLineChart.Series.Add(seriesLine);

            xrInstalledLineChart.Legend.AlignmentHorizontal = LegendAlignmentHorizontal.Center;
            xrInstalledLineChart.Legend.AlignmentVertical = LegendAlignmentVertical.BottomOutside;
            xrInstalledLineChart.Legend.Direction = LegendDirection.LeftToRight;
        }

        #endregion
    }
}
