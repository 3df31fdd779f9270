namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement
{
    partial class GroupPatchReportDetailedDesigner
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.GrpPtchRepDetBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblStatusDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblBulletinDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblSevDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblAppDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblPatchDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblDateDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLblAffected = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblStatus = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblBulletin = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblSev = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblApp = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblDate = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.lblGroupsHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGroups = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFoundDate = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGroupByHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFoundDateHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGroupBy = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.lblReportParam = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.GrpPtchRepDetBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // GrpPtchRepDetBindingSource
            // 
            this.GrpPtchRepDetBindingSource.DataSource = typeof(LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models.GroupPatchReportDetailedModel);
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1,
            this.GroupHeader1});
            this.DetailReport.DataMember = "DetailPatchTable";
            this.DetailReport.DataSource = this.GrpPtchRepDetBindingSource;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel1,
            this.xrLblStatusDetail,
            this.xrLblBulletinDetail,
            this.xrLblSevDetail,
            this.xrLblAppDetail,
            this.xrLblPatchDetail,
            this.xrLblDateDetail});
            this.Detail1.Font = new System.Drawing.Font("Arial Narrow", 9.75F);
            this.Detail1.HeightF = 56.50005F;
            this.Detail1.Name = "Detail1";
            this.Detail1.StylePriority.UseFont = false;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(424.9781F, 23.00002F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(126.5025F, 23F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.StylePriority.UsePadding = false;
            this.xrLabel1.Text = "xrLabel1";
            this.xrLabel1.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.AffectedDevCount")});
            // 
            // xrLblStatusDetail
            // 
            this.xrLblStatusDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.Status")});
            this.xrLblStatusDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblStatusDetail.LocationFloat = new DevExpress.Utils.PointFloat(551.4806F, 23.00002F);
            this.xrLblStatusDetail.Name = "xrLblStatusDetail";
            this.xrLblStatusDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblStatusDetail.SizeF = new System.Drawing.SizeF(98.49719F, 23F);
            this.xrLblStatusDetail.StylePriority.UseFont = false;
            this.xrLblStatusDetail.StylePriority.UsePadding = false;
            this.xrLblStatusDetail.Text = "xrLblStatusDetail";
            // 
            // xrLblBulletinDetail
            // 
            this.xrLblBulletinDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.BulletinId")});
            this.xrLblBulletinDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblBulletinDetail.LocationFloat = new DevExpress.Utils.PointFloat(216.689F, 23.00002F);
            this.xrLblBulletinDetail.Name = "xrLblBulletinDetail";
            this.xrLblBulletinDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblBulletinDetail.SizeF = new System.Drawing.SizeF(103.1028F, 23F);
            this.xrLblBulletinDetail.StylePriority.UseFont = false;
            this.xrLblBulletinDetail.StylePriority.UsePadding = false;
            this.xrLblBulletinDetail.Text = "xrLblBulletinDetail";
            // 
            // xrLblSevDetail
            // 
            this.xrLblSevDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.Severity")});
            this.xrLblSevDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblSevDetail.LocationFloat = new DevExpress.Utils.PointFloat(0.04425049F, 23.00002F);
            this.xrLblSevDetail.Name = "xrLblSevDetail";
            this.xrLblSevDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblSevDetail.SizeF = new System.Drawing.SizeF(99.9557F, 23F);
            this.xrLblSevDetail.StylePriority.UseFont = false;
            this.xrLblSevDetail.StylePriority.UsePadding = false;
            this.xrLblSevDetail.Text = "xrLblSevDetail";
            // 
            // xrLblAppDetail
            // 
            this.xrLblAppDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.Application")});
            this.xrLblAppDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblAppDetail.LocationFloat = new DevExpress.Utils.PointFloat(319.7918F, 23.00002F);
            this.xrLblAppDetail.Name = "xrLblAppDetail";
            this.xrLblAppDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblAppDetail.SizeF = new System.Drawing.SizeF(105.1862F, 23F);
            this.xrLblAppDetail.StylePriority.UseFont = false;
            this.xrLblAppDetail.StylePriority.UsePadding = false;
            this.xrLblAppDetail.Text = "xrLblAppDetail";
            // 
            // xrLblPatchDetail
            // 
            this.xrLblPatchDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.PatchTitle")});
            this.xrLblPatchDetail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.xrLblPatchDetail.LocationFloat = new DevExpress.Utils.PointFloat(0.04431407F, 0F);
            this.xrLblPatchDetail.Name = "xrLblPatchDetail";
            this.xrLblPatchDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblPatchDetail.SizeF = new System.Drawing.SizeF(649.9335F, 23F);
            this.xrLblPatchDetail.StylePriority.UseFont = false;
            this.xrLblPatchDetail.StylePriority.UsePadding = false;
            this.xrLblPatchDetail.Text = "xrLblPatchDetail";
            // 
            // xrLblDateDetail
            // 
            this.xrLblDateDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.DateStr")});
            this.xrLblDateDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblDateDetail.LocationFloat = new DevExpress.Utils.PointFloat(99.99987F, 23.00002F);
            this.xrLblDateDetail.Name = "xrLblDateDetail";
            this.xrLblDateDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblDateDetail.SizeF = new System.Drawing.SizeF(116.689F, 23F);
            this.xrLblDateDetail.StylePriority.UseFont = false;
            this.xrLblDateDetail.StylePriority.UsePadding = false;
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLblAffected,
            this.xrLblStatus,
            this.xrLblBulletin,
            this.xrLblSev,
            this.xrLblApp,
            this.xrLblDate,
            this.xrLabel3});
            this.GroupHeader1.Font = new System.Drawing.Font("Arial Narrow", 9.75F);
            this.GroupHeader1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
            new DevExpress.XtraReports.UI.GroupField("Group", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
            this.GroupHeader1.HeightF = 70.20837F;
            this.GroupHeader1.Name = "GroupHeader1";
            this.GroupHeader1.StylePriority.UseFont = false;
            // 
            // xrLblAffected
            // 
            this.xrLblAffected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblAffected.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblAffected.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblAffected.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblAffected.ForeColor = System.Drawing.Color.White;
            this.xrLblAffected.LocationFloat = new DevExpress.Utils.PointFloat(424.9781F, 33.95837F);
            this.xrLblAffected.Name = "xrLblAffected";
            this.xrLblAffected.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblAffected.SizeF = new System.Drawing.SizeF(126.5025F, 30F);
            this.xrLblAffected.StylePriority.UseBackColor = false;
            this.xrLblAffected.StylePriority.UseBorderColor = false;
            this.xrLblAffected.StylePriority.UseBorders = false;
            this.xrLblAffected.StylePriority.UseFont = false;
            this.xrLblAffected.StylePriority.UseForeColor = false;
            this.xrLblAffected.StylePriority.UsePadding = false;
            this.xrLblAffected.StylePriority.UseTextAlignment = false;
            this.xrLblAffected.Text = "Affected Devices";
            this.xrLblAffected.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblStatus
            // 
            this.xrLblStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblStatus.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblStatus.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblStatus.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblStatus.ForeColor = System.Drawing.Color.White;
            this.xrLblStatus.LocationFloat = new DevExpress.Utils.PointFloat(551.4806F, 33.95837F);
            this.xrLblStatus.Name = "xrLblStatus";
            this.xrLblStatus.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblStatus.SizeF = new System.Drawing.SizeF(98.49719F, 30F);
            this.xrLblStatus.StylePriority.UseBackColor = false;
            this.xrLblStatus.StylePriority.UseBorderColor = false;
            this.xrLblStatus.StylePriority.UseBorders = false;
            this.xrLblStatus.StylePriority.UseFont = false;
            this.xrLblStatus.StylePriority.UseForeColor = false;
            this.xrLblStatus.StylePriority.UsePadding = false;
            this.xrLblStatus.StylePriority.UseTextAlignment = false;
            this.xrLblStatus.Text = "Status";
            this.xrLblStatus.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblBulletin
            // 
            this.xrLblBulletin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblBulletin.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblBulletin.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblBulletin.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblBulletin.ForeColor = System.Drawing.Color.White;
            this.xrLblBulletin.LocationFloat = new DevExpress.Utils.PointFloat(216.689F, 33.95837F);
            this.xrLblBulletin.Name = "xrLblBulletin";
            this.xrLblBulletin.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblBulletin.SizeF = new System.Drawing.SizeF(103.1028F, 30F);
            this.xrLblBulletin.StylePriority.UseBackColor = false;
            this.xrLblBulletin.StylePriority.UseBorderColor = false;
            this.xrLblBulletin.StylePriority.UseBorders = false;
            this.xrLblBulletin.StylePriority.UseFont = false;
            this.xrLblBulletin.StylePriority.UseForeColor = false;
            this.xrLblBulletin.StylePriority.UsePadding = false;
            this.xrLblBulletin.StylePriority.UseTextAlignment = false;
            this.xrLblBulletin.Text = "Bulletin ID";
            this.xrLblBulletin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblSev
            // 
            this.xrLblSev.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblSev.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblSev.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblSev.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblSev.ForeColor = System.Drawing.Color.White;
            this.xrLblSev.LocationFloat = new DevExpress.Utils.PointFloat(0.04425049F, 33.95837F);
            this.xrLblSev.Name = "xrLblSev";
            this.xrLblSev.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblSev.SizeF = new System.Drawing.SizeF(99.9557F, 30F);
            this.xrLblSev.StylePriority.UseBackColor = false;
            this.xrLblSev.StylePriority.UseBorderColor = false;
            this.xrLblSev.StylePriority.UseBorders = false;
            this.xrLblSev.StylePriority.UseFont = false;
            this.xrLblSev.StylePriority.UseForeColor = false;
            this.xrLblSev.StylePriority.UsePadding = false;
            this.xrLblSev.StylePriority.UseTextAlignment = false;
            this.xrLblSev.Text = "Severity";
            this.xrLblSev.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblApp
            // 
            this.xrLblApp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblApp.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblApp.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblApp.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblApp.ForeColor = System.Drawing.Color.White;
            this.xrLblApp.LocationFloat = new DevExpress.Utils.PointFloat(319.7918F, 33.95837F);
            this.xrLblApp.Name = "xrLblApp";
            this.xrLblApp.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblApp.SizeF = new System.Drawing.SizeF(105.1862F, 30F);
            this.xrLblApp.StylePriority.UseBackColor = false;
            this.xrLblApp.StylePriority.UseBorderColor = false;
            this.xrLblApp.StylePriority.UseBorders = false;
            this.xrLblApp.StylePriority.UseFont = false;
            this.xrLblApp.StylePriority.UseForeColor = false;
            this.xrLblApp.StylePriority.UsePadding = false;
            this.xrLblApp.StylePriority.UseTextAlignment = false;
            this.xrLblApp.Text = "Application";
            this.xrLblApp.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblDate
            // 
            this.xrLblDate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblDate.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblDate.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblDate.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblDate.ForeColor = System.Drawing.Color.White;
            this.xrLblDate.LocationFloat = new DevExpress.Utils.PointFloat(99.99987F, 33.95837F);
            this.xrLblDate.Name = "xrLblDate";
            this.xrLblDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblDate.SizeF = new System.Drawing.SizeF(116.689F, 30F);
            this.xrLblDate.StylePriority.UseBackColor = false;
            this.xrLblDate.StylePriority.UseBorderColor = false;
            this.xrLblDate.StylePriority.UseBorders = false;
            this.xrLblDate.StylePriority.UseFont = false;
            this.xrLblDate.StylePriority.UseForeColor = false;
            this.xrLblDate.StylePriority.UsePadding = false;
            this.xrLblDate.StylePriority.UseTextAlignment = false;
            this.xrLblDate.Text = "Date";
            this.xrLblDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 9.999974F);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(100F, 23F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.Text = "xrLabel3";
            this.xrLabel3.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "DetailPatchTable.Group")});
            // 
            // GroupHeader2
            // 
            this.GroupHeader2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblReportParam,
            this.lblGroupsHeader,
            this.lblGroups,
            this.lblFoundDate,
            this.lblGroupByHeader,
            this.lblFoundDateHeader,
            this.lblGroupBy,
            this.xrLine1});
            this.GroupHeader2.HeightF = 144.7917F;
            this.GroupHeader2.Name = "GroupHeader2";
            // 
            // lblGroupsHeader
            // 
            this.lblGroupsHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.lblGroupsHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblGroupsHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 43.68753F);
            this.lblGroupsHeader.Name = "lblGroupsHeader";
            this.lblGroupsHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroupsHeader.SizeF = new System.Drawing.SizeF(134.9779F, 22F);
            this.lblGroupsHeader.StylePriority.UseFont = false;
            this.lblGroupsHeader.StylePriority.UseForeColor = false;
            this.lblGroupsHeader.StylePriority.UsePadding = false;
            this.lblGroupsHeader.Text = "AlraDex group(s):";
            // 
            // lblGroups
            // 
            this.lblGroups.Font = new System.Drawing.Font("Arial", 9F);
            this.lblGroups.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblGroups.LocationFloat = new DevExpress.Utils.PointFloat(134.9779F, 43.68747F);
            this.lblGroups.Name = "lblGroups";
            this.lblGroups.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroups.SizeF = new System.Drawing.SizeF(514.9778F, 22F);
            this.lblGroups.StylePriority.UseFont = false;
            this.lblGroups.StylePriority.UseForeColor = false;
            this.lblGroups.StylePriority.UsePadding = false;
            this.lblGroups.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "GroupNamesSummary")});
            // 
            // lblFoundDate
            // 
            this.lblFoundDate.Font = new System.Drawing.Font("Arial", 9F);
            this.lblFoundDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblFoundDate.LocationFloat = new DevExpress.Utils.PointFloat(135.0444F, 65.68747F);
            this.lblFoundDate.Name = "lblFoundDate";
            this.lblFoundDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblFoundDate.SizeF = new System.Drawing.SizeF(514.9557F, 22F);
            this.lblFoundDate.StylePriority.UseFont = false;
            this.lblFoundDate.StylePriority.UseForeColor = false;
            this.lblFoundDate.StylePriority.UsePadding = false;
            this.lblFoundDate.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "FoundDateFrom")});
            // 
            // lblGroupByHeader
            // 
            this.lblGroupByHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.lblGroupByHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblGroupByHeader.LocationFloat = new DevExpress.Utils.PointFloat(0.04431407F, 87.68752F);
            this.lblGroupByHeader.Name = "lblGroupByHeader";
            this.lblGroupByHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroupByHeader.SizeF = new System.Drawing.SizeF(134.9336F, 22F);
            this.lblGroupByHeader.StylePriority.UseFont = false;
            this.lblGroupByHeader.StylePriority.UseForeColor = false;
            this.lblGroupByHeader.StylePriority.UsePadding = false;
            this.lblGroupByHeader.Text = "Found date to:";
            // 
            // lblFoundDateHeader
            // 
            this.lblFoundDateHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.lblFoundDateHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblFoundDateHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 65.68753F);
            this.lblFoundDateHeader.Name = "lblFoundDateHeader";
            this.lblFoundDateHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblFoundDateHeader.SizeF = new System.Drawing.SizeF(135F, 22F);
            this.lblFoundDateHeader.StylePriority.UseFont = false;
            this.lblFoundDateHeader.StylePriority.UseForeColor = false;
            this.lblFoundDateHeader.StylePriority.UsePadding = false;
            this.lblFoundDateHeader.Text = "Found date from:";
            // 
            // lblGroupBy
            // 
            this.lblGroupBy.Font = new System.Drawing.Font("Arial", 9F);
            this.lblGroupBy.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblGroupBy.LocationFloat = new DevExpress.Utils.PointFloat(134.9779F, 87.68752F);
            this.lblGroupBy.Name = "lblGroupBy";
            this.lblGroupBy.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroupBy.SizeF = new System.Drawing.SizeF(514.9778F, 21.99998F);
            this.lblGroupBy.StylePriority.UseFont = false;
            this.lblGroupBy.StylePriority.UseForeColor = false;
            this.lblGroupBy.StylePriority.UsePadding = false;
            this.lblGroupBy.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "FoundDateTo")});
            // 
            // xrLine1
            // 
            this.xrLine1.BorderColor = System.Drawing.Color.Aqua;
            this.xrLine1.BorderWidth = 1F;
            this.xrLine1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(80)))), ((int)(((byte)(96)))));
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 121.3958F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(649.9557F, 11.99997F);
            this.xrLine1.StylePriority.UseBackColor = false;
            this.xrLine1.StylePriority.UseBorderColor = false;
            this.xrLine1.StylePriority.UseBorderWidth = false;
            this.xrLine1.StylePriority.UseForeColor = false;
            // 
            // lblReportParam
            // 
            this.lblReportParam.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
            this.lblReportParam.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblReportParam.LocationFloat = new DevExpress.Utils.PointFloat(0.04431407F, 0F);
            this.lblReportParam.Name = "lblReportParam";
            this.lblReportParam.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblReportParam.SizeF = new System.Drawing.SizeF(649.9114F, 23.99998F);
            this.lblReportParam.StylePriority.UseFont = false;
            this.lblReportParam.StylePriority.UseForeColor = false;
            this.lblReportParam.StylePriority.UsePadding = false;
            this.lblReportParam.Text = "REPORT PARAMETERS";
            // 
            // GroupPatchReportDetailedDesigner
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetailReport,
            this.GroupHeader2});
            this.DataSource = this.GrpPtchRepDetBindingSource;
            this.Version = "15.1";
            this.Controls.SetChildIndex(this.GroupHeader2, 0);
            this.Controls.SetChildIndex(this.DetailReport, 0);
            ((System.ComponentModel.ISupportInitialize)(this.GrpPtchRepDetBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        private System.Windows.Forms.BindingSource GrpPtchRepDetBindingSource;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        private DevExpress.XtraReports.UI.XRLabel lblGroupsHeader;
        private DevExpress.XtraReports.UI.XRLabel lblGroups;
        private DevExpress.XtraReports.UI.XRLabel lblFoundDate;
        private DevExpress.XtraReports.UI.XRLabel lblGroupByHeader;
        private DevExpress.XtraReports.UI.XRLabel lblFoundDateHeader;
        private DevExpress.XtraReports.UI.XRLabel lblGroupBy;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel xrLblStatusDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblBulletinDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblSevDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblAppDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblPatchDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblDateDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblStatus;
        private DevExpress.XtraReports.UI.XRLabel xrLblBulletin;
        private DevExpress.XtraReports.UI.XRLabel xrLblSev;
        private DevExpress.XtraReports.UI.XRLabel xrLblApp;
        private DevExpress.XtraReports.UI.XRLabel xrLblDate;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLblAffected;
        private DevExpress.XtraReports.UI.XRLabel lblReportParam;
    }
}
