namespace LANDETRO.SEP.Core.Reporting.Designers.PatchManagement
{
    partial class GroupPatchReportSummaryDesigner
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
            this.GrpPtchRepSumBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLblIgnoredDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblFailedDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblMissingDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblInstalledDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblOSDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblIPDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblNameDetail = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblDevName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblIPAdd = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblOS = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblInstalled = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblMissing = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblFailed = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.lblReportParam = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFoundDate = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGroupBy = new DevExpress.XtraReports.UI.XRLabel();
            this.lblFoundDateHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGroupByHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            this.lblGroups = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGroupsHeader = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.GrpPtchRepSumBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // GrpPtchRepSumBindingSource
            // 
            this.GrpPtchRepSumBindingSource.DataSource = typeof(LANDETRO.SEP.Core.Reporting.Designers.PatchManagement.Models.GroupPatchReportSummaryModel);
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1,
            this.GroupHeader1});
            this.DetailReport.DataMember = "SummaryPatchTable";
            this.DetailReport.DataSource = this.GrpPtchRepSumBindingSource;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLblIgnoredDetail,
            this.xrLblFailedDetail,
            this.xrLblMissingDetail,
            this.xrLblInstalledDetail,
            this.xrLblOSDetail,
            this.xrLblIPDetail,
            this.xrLblNameDetail});
            this.Detail1.HeightF = 30.20833F;
            this.Detail1.Name = "Detail1";
            // 
            // xrLblIgnoredDetail
            // 
            this.xrLblIgnoredDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.IgnoredCount")});
            this.xrLblIgnoredDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblIgnoredDetail.LocationFloat = new DevExpress.Utils.PointFloat(570.8776F, 0F);
            this.xrLblIgnoredDetail.Name = "xrLblIgnoredDetail";
            this.xrLblIgnoredDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblIgnoredDetail.SizeF = new System.Drawing.SizeF(79.10022F, 23F);
            this.xrLblIgnoredDetail.StylePriority.UseFont = false;
            this.xrLblIgnoredDetail.StylePriority.UsePadding = false;
            this.xrLblIgnoredDetail.StylePriority.UseTextAlignment = false;
            this.xrLblIgnoredDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblFailedDetail
            // 
            this.xrLblFailedDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.FailedCount")});
            this.xrLblFailedDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblFailedDetail.LocationFloat = new DevExpress.Utils.PointFloat(502.6107F, 0F);
            this.xrLblFailedDetail.Name = "xrLblFailedDetail";
            this.xrLblFailedDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblFailedDetail.SizeF = new System.Drawing.SizeF(68.26697F, 23F);
            this.xrLblFailedDetail.StylePriority.UseFont = false;
            this.xrLblFailedDetail.StylePriority.UsePadding = false;
            this.xrLblFailedDetail.StylePriority.UseTextAlignment = false;
            this.xrLblFailedDetail.Text = "xrLblFailedDetail";
            this.xrLblFailedDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblMissingDetail
            // 
            this.xrLblMissingDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.MissingCount")});
            this.xrLblMissingDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblMissingDetail.LocationFloat = new DevExpress.Utils.PointFloat(433.3997F, 0F);
            this.xrLblMissingDetail.Name = "xrLblMissingDetail";
            this.xrLblMissingDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblMissingDetail.SizeF = new System.Drawing.SizeF(69.21094F, 23F);
            this.xrLblMissingDetail.StylePriority.UseFont = false;
            this.xrLblMissingDetail.StylePriority.UsePadding = false;
            this.xrLblMissingDetail.StylePriority.UseTextAlignment = false;
            this.xrLblMissingDetail.Text = "xrLblMissingDetail";
            this.xrLblMissingDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblInstalledDetail
            // 
            this.xrLblInstalledDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.InstalledCount")});
            this.xrLblInstalledDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblInstalledDetail.LocationFloat = new DevExpress.Utils.PointFloat(369.858F, 0F);
            this.xrLblInstalledDetail.Name = "xrLblInstalledDetail";
            this.xrLblInstalledDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblInstalledDetail.SizeF = new System.Drawing.SizeF(63.54172F, 23F);
            this.xrLblInstalledDetail.StylePriority.UseFont = false;
            this.xrLblInstalledDetail.StylePriority.UsePadding = false;
            this.xrLblInstalledDetail.StylePriority.UseTextAlignment = false;
            this.xrLblInstalledDetail.Text = "xrLblInstalledDetail";
            this.xrLblInstalledDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblOSDetail
            // 
            this.xrLblOSDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.OS")});
            this.xrLblOSDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblOSDetail.LocationFloat = new DevExpress.Utils.PointFloat(185.0163F, 0F);
            this.xrLblOSDetail.Name = "xrLblOSDetail";
            this.xrLblOSDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblOSDetail.SizeF = new System.Drawing.SizeF(184.8417F, 23F);
            this.xrLblOSDetail.StylePriority.UseFont = false;
            this.xrLblOSDetail.StylePriority.UsePadding = false;
            this.xrLblOSDetail.StylePriority.UseTextAlignment = false;
            this.xrLblOSDetail.Text = "xrLblOSDetail";
            this.xrLblOSDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblIPDetail
            // 
            this.xrLblIPDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.IPAddress")});
            this.xrLblIPDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblIPDetail.LocationFloat = new DevExpress.Utils.PointFloat(100.0221F, 0F);
            this.xrLblIPDetail.Name = "xrLblIPDetail";
            this.xrLblIPDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblIPDetail.SizeF = new System.Drawing.SizeF(84.99419F, 23F);
            this.xrLblIPDetail.StylePriority.UseFont = false;
            this.xrLblIPDetail.StylePriority.UsePadding = false;
            this.xrLblIPDetail.StylePriority.UseTextAlignment = false;
            this.xrLblIPDetail.Text = "xrLblIPDetail";
            this.xrLblIPDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblNameDetail
            // 
            this.xrLblNameDetail.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.DeviceName")});
            this.xrLblNameDetail.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLblNameDetail.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 0F);
            this.xrLblNameDetail.Name = "xrLblNameDetail";
            this.xrLblNameDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblNameDetail.SizeF = new System.Drawing.SizeF(100F, 23F);
            this.xrLblNameDetail.StylePriority.UseFont = false;
            this.xrLblNameDetail.StylePriority.UsePadding = false;
            this.xrLblNameDetail.StylePriority.UseTextAlignment = false;
            this.xrLblNameDetail.Text = "xrLblNameDetail";
            this.xrLblNameDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel2,
            this.xrLabel1,
            this.xrLblDevName,
            this.xrLblIPAdd,
            this.xrLblOS,
            this.xrLblInstalled,
            this.xrLblMissing,
            this.xrLblFailed});
            this.GroupHeader1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
            new DevExpress.XtraReports.UI.GroupField("Group", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
            this.GroupHeader1.HeightF = 71.875F;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // xrLabel2
            // 
            this.xrLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLabel2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLabel2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLabel2.ForeColor = System.Drawing.Color.White;
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(570.8776F, 32.99999F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(79.10016F, 36.79167F);
            this.xrLabel2.StylePriority.UseBackColor = false;
            this.xrLabel2.StylePriority.UseBorderColor = false;
            this.xrLabel2.StylePriority.UseBorders = false;
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseForeColor = false;
            this.xrLabel2.StylePriority.UsePadding = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "Ignored Count";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel1
            // 
            this.xrLabel1.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SummaryPatchTable.Group")});
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 9.999974F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(100F, 23F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.Text = "xrLabel1";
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
            this.xrLblDevName.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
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
            this.xrLblIPAdd.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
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
            this.xrLblOS.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblOS.SizeF = new System.Drawing.SizeF(195.2584F, 36.79169F);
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
            this.xrLblInstalled.LocationFloat = new DevExpress.Utils.PointFloat(369.858F, 32.99999F);
            this.xrLblInstalled.Name = "xrLblInstalled";
            this.xrLblInstalled.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblInstalled.SizeF = new System.Drawing.SizeF(63.54181F, 36.79169F);
            this.xrLblInstalled.StylePriority.UseBackColor = false;
            this.xrLblInstalled.StylePriority.UseBorderColor = false;
            this.xrLblInstalled.StylePriority.UseBorders = false;
            this.xrLblInstalled.StylePriority.UseFont = false;
            this.xrLblInstalled.StylePriority.UseForeColor = false;
            this.xrLblInstalled.StylePriority.UsePadding = false;
            this.xrLblInstalled.StylePriority.UseTextAlignment = false;
            this.xrLblInstalled.Text = "Installed Count";
            this.xrLblInstalled.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblMissing
            // 
            this.xrLblMissing.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblMissing.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblMissing.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblMissing.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblMissing.ForeColor = System.Drawing.Color.White;
            this.xrLblMissing.LocationFloat = new DevExpress.Utils.PointFloat(433.3997F, 32.99999F);
            this.xrLblMissing.Name = "xrLblMissing";
            this.xrLblMissing.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblMissing.SizeF = new System.Drawing.SizeF(69.21094F, 36.79169F);
            this.xrLblMissing.StylePriority.UseBackColor = false;
            this.xrLblMissing.StylePriority.UseBorderColor = false;
            this.xrLblMissing.StylePriority.UseBorders = false;
            this.xrLblMissing.StylePriority.UseFont = false;
            this.xrLblMissing.StylePriority.UseForeColor = false;
            this.xrLblMissing.StylePriority.UsePadding = false;
            this.xrLblMissing.StylePriority.UseTextAlignment = false;
            this.xrLblMissing.Text = "Missing Count";
            this.xrLblMissing.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLblFailed
            // 
            this.xrLblFailed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(86)))), ((int)(((byte)(102)))));
            this.xrLblFailed.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(154)))), ((int)(((byte)(226)))));
            this.xrLblFailed.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblFailed.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblFailed.ForeColor = System.Drawing.Color.White;
            this.xrLblFailed.LocationFloat = new DevExpress.Utils.PointFloat(502.6107F, 32.99999F);
            this.xrLblFailed.Name = "xrLblFailed";
            this.xrLblFailed.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLblFailed.SizeF = new System.Drawing.SizeF(68.26691F, 36.79167F);
            this.xrLblFailed.StylePriority.UseBackColor = false;
            this.xrLblFailed.StylePriority.UseBorderColor = false;
            this.xrLblFailed.StylePriority.UseBorders = false;
            this.xrLblFailed.StylePriority.UseFont = false;
            this.xrLblFailed.StylePriority.UseForeColor = false;
            this.xrLblFailed.StylePriority.UsePadding = false;
            this.xrLblFailed.StylePriority.UseTextAlignment = false;
            this.xrLblFailed.Text = "Failed Count";
            this.xrLblFailed.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // GroupHeader2
            // 
            this.GroupHeader2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblReportParam,
            this.lblFoundDate,
            this.lblGroupBy,
            this.lblFoundDateHeader,
            this.lblGroupByHeader,
            this.xrLine1,
            this.lblGroups,
            this.lblGroupsHeader});
            this.GroupHeader2.HeightF = 135.4167F;
            this.GroupHeader2.Name = "GroupHeader2";
            // 
            // lblReportParam
            // 
            this.lblReportParam.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
            this.lblReportParam.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblReportParam.LocationFloat = new DevExpress.Utils.PointFloat(0.0001271566F, 0F);
            this.lblReportParam.Name = "lblReportParam";
            this.lblReportParam.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblReportParam.SizeF = new System.Drawing.SizeF(650F, 23.99998F);
            this.lblReportParam.StylePriority.UseFont = false;
            this.lblReportParam.StylePriority.UseForeColor = false;
            this.lblReportParam.StylePriority.UsePadding = false;
            this.lblReportParam.Text = "REPORT PARAMETERS";
            // 
            // lblFoundDate
            // 
            this.lblFoundDate.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "FoundDateFrom")});
            this.lblFoundDate.Font = new System.Drawing.Font("Arial", 9F);
            this.lblFoundDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblFoundDate.LocationFloat = new DevExpress.Utils.PointFloat(135.0222F, 57.70845F);
            this.lblFoundDate.Name = "lblFoundDate";
            this.lblFoundDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblFoundDate.SizeF = new System.Drawing.SizeF(514.9778F, 22F);
            this.lblFoundDate.StylePriority.UseFont = false;
            this.lblFoundDate.StylePriority.UseForeColor = false;
            this.lblFoundDate.StylePriority.UsePadding = false;
            // 
            // lblGroupBy
            // 
            this.lblGroupBy.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "FoundDateTo")});
            this.lblGroupBy.Font = new System.Drawing.Font("Arial", 9F);
            this.lblGroupBy.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblGroupBy.LocationFloat = new DevExpress.Utils.PointFloat(135.0222F, 79.70832F);
            this.lblGroupBy.Name = "lblGroupBy";
            this.lblGroupBy.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroupBy.SizeF = new System.Drawing.SizeF(514.9778F, 21.99998F);
            this.lblGroupBy.StylePriority.UseFont = false;
            this.lblGroupBy.StylePriority.UseForeColor = false;
            this.lblGroupBy.StylePriority.UsePadding = false;
            // 
            // lblFoundDateHeader
            // 
            this.lblFoundDateHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.lblFoundDateHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblFoundDateHeader.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 57.70845F);
            this.lblFoundDateHeader.Name = "lblFoundDateHeader";
            this.lblFoundDateHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblFoundDateHeader.SizeF = new System.Drawing.SizeF(135F, 22F);
            this.lblFoundDateHeader.StylePriority.UseFont = false;
            this.lblFoundDateHeader.StylePriority.UseForeColor = false;
            this.lblFoundDateHeader.StylePriority.UsePadding = false;
            this.lblFoundDateHeader.Text = "Found date from:";
            // 
            // lblGroupByHeader
            // 
            this.lblGroupByHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.lblGroupByHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblGroupByHeader.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 79.70832F);
            this.lblGroupByHeader.Name = "lblGroupByHeader";
            this.lblGroupByHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroupByHeader.SizeF = new System.Drawing.SizeF(135F, 22F);
            this.lblGroupByHeader.StylePriority.UseFont = false;
            this.lblGroupByHeader.StylePriority.UseForeColor = false;
            this.lblGroupByHeader.StylePriority.UsePadding = false;
            this.lblGroupByHeader.Text = "Found date to:";
            // 
            // xrLine1
            // 
            this.xrLine1.BorderColor = System.Drawing.Color.Aqua;
            this.xrLine1.BorderWidth = 1F;
            this.xrLine1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(80)))), ((int)(((byte)(96)))));
            this.xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 113.4167F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new System.Drawing.SizeF(649.9557F, 11.99997F);
            this.xrLine1.StylePriority.UseBackColor = false;
            this.xrLine1.StylePriority.UseBorderColor = false;
            this.xrLine1.StylePriority.UseBorderWidth = false;
            this.xrLine1.StylePriority.UseForeColor = false;
            // 
            // lblGroups
            // 
            this.lblGroups.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "GroupNamesSummary")});
            this.lblGroups.Font = new System.Drawing.Font("Arial", 9F);
            this.lblGroups.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblGroups.LocationFloat = new DevExpress.Utils.PointFloat(135.0222F, 35.70843F);
            this.lblGroups.Name = "lblGroups";
            this.lblGroups.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroups.SizeF = new System.Drawing.SizeF(514.9778F, 22F);
            this.lblGroups.StylePriority.UseFont = false;
            this.lblGroups.StylePriority.UseForeColor = false;
            this.lblGroups.StylePriority.UsePadding = false;
            // 
            // lblGroupsHeader
            // 
            this.lblGroupsHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.lblGroupsHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblGroupsHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 35.70843F);
            this.lblGroupsHeader.Name = "lblGroupsHeader";
            this.lblGroupsHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGroupsHeader.SizeF = new System.Drawing.SizeF(135F, 22F);
            this.lblGroupsHeader.StylePriority.UseFont = false;
            this.lblGroupsHeader.StylePriority.UseForeColor = false;
            this.lblGroupsHeader.StylePriority.UsePadding = false;
            this.lblGroupsHeader.Text = "AlraDex group(s):";
            // 
            // GroupPatchReportSummaryDesigner
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetailReport,
            this.GroupHeader2});
            this.DataSource = this.GrpPtchRepSumBindingSource;
            this.Version = "15.1";
            this.Controls.SetChildIndex(this.GroupHeader2, 0);
            this.Controls.SetChildIndex(this.DetailReport, 0);
            ((System.ComponentModel.ISupportInitialize)(this.GrpPtchRepSumBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        private System.Windows.Forms.BindingSource GrpPtchRepSumBindingSource;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        private DevExpress.XtraReports.UI.XRLabel lblFoundDate;
        private DevExpress.XtraReports.UI.XRLabel lblGroupBy;
        private DevExpress.XtraReports.UI.XRLabel lblFoundDateHeader;
        private DevExpress.XtraReports.UI.XRLabel lblGroupByHeader;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel lblGroups;
        private DevExpress.XtraReports.UI.XRLabel lblGroupsHeader;
        private DevExpress.XtraReports.UI.XRLabel xrLblDevName;
        private DevExpress.XtraReports.UI.XRLabel xrLblIPAdd;
        private DevExpress.XtraReports.UI.XRLabel xrLblOS;
        private DevExpress.XtraReports.UI.XRLabel xrLblInstalled;
        private DevExpress.XtraReports.UI.XRLabel xrLblMissing;
        private DevExpress.XtraReports.UI.XRLabel xrLblFailed;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLblIgnoredDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblFailedDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblMissingDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblInstalledDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblOSDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblIPDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLblNameDetail;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel lblReportParam;


	}
}
