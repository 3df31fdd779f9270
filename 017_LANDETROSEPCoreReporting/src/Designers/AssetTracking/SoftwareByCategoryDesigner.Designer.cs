namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking
{
    partial class SoftwareByCategoryDesigner
    {
        private System.Windows.Forms.BindingSource SoftwareByCatBindSource;
        private System.ComponentModel.IContainer components;

        public void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Drawing.Color color1 = System.Drawing.Color.FromArgb(((int)(((byte)(77))))
                            , ((int)(((byte)(86))))
                            , ((int)(((byte)(102))))
                        );
            System.Drawing.Color color2 = System.Drawing.Color.FromArgb(((int)(((byte)(37))))
                            , ((int)(((byte)(154))))
                            , ((int)(((byte)(226))))
                        );
            this.SoftwareByCatBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.lblReportParam = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine3 = new DevExpress.XtraReports.UI.XRLine();
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelCategory1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelCategory2 = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLblSev = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblBulletin = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblDate = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLblApp = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.SoftwareByCatBindSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // SoftwareByCatBindSource
            // 
            this.SoftwareByCatBindSource.DataSource = typeof(LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models.SoftwareByCategoryModel);
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblReportParam,
            this.xrLabel1,
            this.xrLabel2,
            this.xrLabelCategory1,
            this.xrLabelCategory2,
            this.xrLine3});
            this.GroupHeader1.HeightF = 88.95829f;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // xrLabelCategory1
            // 
            this.xrLabelCategory1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.xrLabelCategory1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35))))
                                    , ((int)(((byte)(31))))
                                    , ((int)(((byte)(32))))
                                );
            this.xrLabelCategory1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 52.91678F);
            this.xrLabelCategory1.Name = "xrLabelCategory1";
            this.xrLabelCategory1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLabelCategory1.SizeF = new System.Drawing.SizeF(135F, 22F);
            this.xrLabelCategory1.StylePriority.UseFont = false;
            this.xrLabelCategory1.StylePriority.UseForeColor = false;
            this.xrLabelCategory1.StylePriority.UsePadding = false;
            this.xrLabelCategory1.Text = "Software Category:";
            // 
            // xrLabelCategory2
            // 
            this.xrLabelCategory2.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SoftwareCategory")});
            this.xrLabelCategory2.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLabelCategory2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102))))
                                    , ((int)(((byte)(102))))
                                    , ((int)(((byte)(102))))
                                );
            this.xrLabelCategory2.LocationFloat = new DevExpress.Utils.PointFloat(134.9999F, 52.91678F);
            this.xrLabelCategory2.Name = "xrLabelCategory2";
            this.xrLabelCategory2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLabelCategory2.SizeF = new System.Drawing.SizeF(514.9778f, 22F);
            this.xrLabelCategory2.StylePriority.UseFont = false;
            this.xrLabelCategory2.StylePriority.UseForeColor = false;
            this.xrLabelCategory2.StylePriority.UsePadding = false;
            // 
            // lblReportParam
            // 
            this.lblReportParam.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
            this.lblReportParam.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35))))
                                    , ((int)(((byte)(31))))
                                    , ((int)(((byte)(32))))
                                );
            this.lblReportParam.LocationFloat = new DevExpress.Utils.PointFloat(3.433228E-05F, 0F);
            this.lblReportParam.Name = "lblReportParam";
            this.lblReportParam.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblReportParam.SizeF = new System.Drawing.SizeF(650F, 23.99998F);
            this.lblReportParam.StylePriority.UseFont = false;
            this.lblReportParam.StylePriority.UseForeColor = false;
            this.lblReportParam.StylePriority.UsePadding = false;
            this.lblReportParam.Text = "REPORT PARAMETERS";
            // 
            // xrLabel1
            // 
            this.xrLabel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.xrLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35))))
                                    , ((int)(((byte)(31))))
                                    , ((int)(((byte)(32))))
                                );
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 30.91678F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(135F, 22F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.StylePriority.UseForeColor = false;
            this.xrLabel1.StylePriority.UsePadding = false;
            this.xrLabel1.Text = "Group(s):";
            // 
            // xrLabel2
            // 
            this.xrLabel2.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "GroupNamesSummary")});
            this.xrLabel2.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102))))
                                    , ((int)(((byte)(102))))
                                    , ((int)(((byte)(102))))
                                );
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(134.9999f, 30.91678f);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(514.9778f, 22F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseForeColor = false;
            this.xrLabel2.StylePriority.UsePadding = false;
            // 
            // xrLine3
            // 
            this.xrLine3.BorderColor = System.Drawing.Color.Aqua;
            this.xrLine3.BorderWidth = 1;
            this.xrLine3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75))))
                                    , ((int)(((byte)(80))))
                                    , ((int)(((byte)(96))))
                                );
            this.xrLine3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 73.83333F);
            this.xrLine3.Name = "xrLine3";
            this.xrLine3.SizeF = new System.Drawing.SizeF(649.9557f, 11.99997f);
            this.xrLine3.StylePriority.UseBackColor = false;
            this.xrLine3.StylePriority.UseBorderColor = false;
            this.xrLine3.StylePriority.UseBorderWidth = false;
            this.xrLine3.StylePriority.UseForeColor = false;
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1,
            this.GroupHeader2});
            this.DetailReport.DataMember = "SoftwareCategoryTableData";
            this.DetailReport.DataSource = this.SoftwareByCatBindSource;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabel8,
            this.xrLabel7,
            this.xrLabel6,
            this.xrLabel5});
            this.Detail1.HeightF = 23.95833f;
            this.Detail1.Name = "Detail1";
            // 
            // xrLabel8
            // 
            this.xrLabel8.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SoftwareCategoryTableData.Publisher")});
            this.xrLabel8.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(489.5392f, 0F);
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel8.SizeF = new System.Drawing.SizeF(160.4166f, 23F);
            this.xrLabel8.StylePriority.UseFont = false;
            this.xrLabel8.Text = "xrLabel8";
            // 
            // xrLabel7
            // 
            this.xrLabel7.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SoftwareCategoryTableData.Version")});
            this.xrLabel7.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(332.2696F, 0F);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(157.2695f, 23F);
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.Text = "xrLabel7";
            // 
            // xrLabel6
            // 
            this.xrLabel6.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SoftwareCategoryTableData.DeviceName")});
            this.xrLabel6.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(185.0163f, 23F);
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.Text = "xrLabel6";
            // 
            // xrLabel5
            // 
            this.xrLabel5.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SoftwareCategoryTableData.ApplicationName")});
            this.xrLabel5.Font = new System.Drawing.Font("Arial", 9F);
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(185.0163F, 0F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(147.2533F, 23F);
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.Text = "xrLabel5";
            // 
            // GroupHeader2
            // 
            this.GroupHeader2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLblSev,
            this.xrLblBulletin,
            this.xrLblDate,
            this.xrLblApp,
            this.xrLabel4,
            this.xrLabel3});
            this.GroupHeader2.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
            new DevExpress.XtraReports.UI.GroupField("Group", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
            this.GroupHeader2.HeightF = 110.4167f;
            this.GroupHeader2.Name = "GroupHeader2";
            // 
            // xrLblSev
            // 
            this.xrLblSev.BackColor = color1;
            this.xrLblSev.BorderColor = color2;
            this.xrLblSev.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblSev.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblSev.ForeColor = System.Drawing.Color.White;
            this.xrLblSev.LocationFloat = new DevExpress.Utils.PointFloat(0F, 79.79167F);
            this.xrLblSev.Name = "xrLblSev";
            this.xrLblSev.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblSev.SizeF = new System.Drawing.SizeF(185.0163f, 30F);
            this.xrLblSev.StylePriority.UseBackColor = false;
            this.xrLblSev.StylePriority.UseBorderColor = false;
            this.xrLblSev.StylePriority.UseBorders = false;
            this.xrLblSev.StylePriority.UseFont = false;
            this.xrLblSev.StylePriority.UseForeColor = false;
            this.xrLblSev.StylePriority.UsePadding = false;
            this.xrLblSev.StylePriority.UseTextAlignment = false;
            this.xrLblSev.Text = "Device Name";
            this.xrLblSev.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblBulletin
            // 
            this.xrLblBulletin.BackColor = color1;
            this.xrLblBulletin.BorderColor = color2;
            this.xrLblBulletin.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblBulletin.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblBulletin.ForeColor = System.Drawing.Color.White;
            this.xrLblBulletin.LocationFloat = new DevExpress.Utils.PointFloat(332.2697F, 79.79167F);
            this.xrLblBulletin.Name = "xrLblBulletin";
            this.xrLblBulletin.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblBulletin.SizeF = new System.Drawing.SizeF(157.2693F, 30F);
            this.xrLblBulletin.StylePriority.UseBackColor = false;
            this.xrLblBulletin.StylePriority.UseBorderColor = false;
            this.xrLblBulletin.StylePriority.UseBorders = false;
            this.xrLblBulletin.StylePriority.UseFont = false;
            this.xrLblBulletin.StylePriority.UseForeColor = false;
            this.xrLblBulletin.StylePriority.UsePadding = false;
            this.xrLblBulletin.StylePriority.UseTextAlignment = false;
            this.xrLblBulletin.Text = "Version";
            this.xrLblBulletin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblDate
            // 
            this.xrLblDate.BackColor = color1;
            this.xrLblDate.BorderColor = color2;
            this.xrLblDate.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblDate.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblDate.ForeColor = System.Drawing.Color.White;
            this.xrLblDate.LocationFloat = new DevExpress.Utils.PointFloat(185.0163F, 79.79167F);
            this.xrLblDate.Name = "xrLblDate";
            this.xrLblDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblDate.SizeF = new System.Drawing.SizeF(147.2534F, 30F);
            this.xrLblDate.StylePriority.UseBackColor = false;
            this.xrLblDate.StylePriority.UseBorderColor = false;
            this.xrLblDate.StylePriority.UseBorders = false;
            this.xrLblDate.StylePriority.UseFont = false;
            this.xrLblDate.StylePriority.UseForeColor = false;
            this.xrLblDate.StylePriority.UsePadding = false;
            this.xrLblDate.StylePriority.UseTextAlignment = false;
            this.xrLblDate.Text = "Application Name";
            this.xrLblDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLblApp
            // 
            this.xrLblApp.BackColor = color1;
            this.xrLblApp.BorderColor = color2;
            this.xrLblApp.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLblApp.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLblApp.ForeColor = System.Drawing.Color.White;
            this.xrLblApp.LocationFloat = new DevExpress.Utils.PointFloat(489.5392F, 79.79167F);
            this.xrLblApp.Name = "xrLblApp";
            this.xrLblApp.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLblApp.SizeF = new System.Drawing.SizeF(160.4165F, 30F);
            this.xrLblApp.StylePriority.UseBackColor = false;
            this.xrLblApp.StylePriority.UseBorderColor = false;
            this.xrLblApp.StylePriority.UseBorders = false;
            this.xrLblApp.StylePriority.UseFont = false;
            this.xrLblApp.StylePriority.UseForeColor = false;
            this.xrLblApp.StylePriority.UsePadding = false;
            this.xrLblApp.StylePriority.UseTextAlignment = false;
            this.xrLblApp.Text = "Publisher";
            this.xrLblApp.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrLabel4
            // 
            this.xrLabel4.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SoftwareCategoryTableData.Category")});
            this.xrLabel4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 44.74996F);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel4.SizeF = new System.Drawing.SizeF(246.875F, 23F);
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.Text = "xrLabel4";
            // 
            // xrLabel3
            // 
            this.xrLabel3.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "SoftwareCategoryTableData.Group")});
            this.xrLabel3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10.00001F);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(246.875F, 23F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.Text = "xrLabel3";
            // 
            // SoftwareByCategoryDesigner
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.GroupHeader1,
            this.DetailReport});
            this.DataSource = this.SoftwareByCatBindSource;
            this.Version = "15.1";
            this.Controls.SetChildIndex(this.DetailReport, 0);
            this.Controls.SetChildIndex(this.GroupHeader1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.SoftwareByCatBindSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel lblReportParam;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLine xrLine3;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLblSev;
        private DevExpress.XtraReports.UI.XRLabel xrLblBulletin;
        private DevExpress.XtraReports.UI.XRLabel xrLblDate;
        private DevExpress.XtraReports.UI.XRLabel xrLblApp;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCategory1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCategory2;
    }
}
