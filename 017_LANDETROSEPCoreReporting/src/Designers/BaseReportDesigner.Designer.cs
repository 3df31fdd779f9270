#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers
{
    partial class BaseReportDesigner
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseReportDesigner));
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrBaseLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrBaseGeneratedOnLabel = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPictureBox3 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.lblReportTitle = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGeneratedOnHeader = new DevExpress.XtraReports.UI.XRLabel();
            this.lblGeneratedOn = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLine2 = new DevExpress.XtraReports.UI.XRLine();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.xrBaseLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblPageInfo = new DevExpress.XtraReports.UI.XRPageInfo();
            this.ReportBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ReportBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.HeightF = 6.249968F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 33.33333F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 35.41667F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBaseLabel3,
            this.xrBaseGeneratedOnLabel,
            this.xrPictureBox3,
            this.lblReportTitle,
            this.lblGeneratedOnHeader,
            this.lblGeneratedOn,
            this.xrLine2});
            this.ReportHeader.HeightF = 139.7918F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // xrBaseLabel3
            // 
            this.xrBaseLabel3.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Type")});
            this.xrBaseLabel3.Font = new System.Drawing.Font("Arial", 9F);
            this.xrBaseLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.xrBaseLabel3.LocationFloat = new DevExpress.Utils.PointFloat(185.0163F, 70.62507F);
            this.xrBaseLabel3.Name = "xrBaseLabel3";
            this.xrBaseLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrBaseLabel3.SizeF = new System.Drawing.SizeF(464.9838F, 22F);
            this.xrBaseLabel3.StylePriority.UseFont = false;
            this.xrBaseLabel3.StylePriority.UseForeColor = false;
            this.xrBaseLabel3.StylePriority.UsePadding = false;
            // 
            // xrBaseGeneratedOnLabel
            // 
            this.xrBaseGeneratedOnLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.xrBaseGeneratedOnLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.xrBaseGeneratedOnLabel.LocationFloat = new DevExpress.Utils.PointFloat(87.0163F, 92.62508F);
            this.xrBaseGeneratedOnLabel.Name = "xrBaseGeneratedOnLabel";
            this.xrBaseGeneratedOnLabel.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrBaseGeneratedOnLabel.SizeF = new System.Drawing.SizeF(98F, 22F);
            this.xrBaseGeneratedOnLabel.StylePriority.UseFont = false;
            this.xrBaseGeneratedOnLabel.StylePriority.UseForeColor = false;
            this.xrBaseGeneratedOnLabel.StylePriority.UsePadding = false;
            this.xrBaseGeneratedOnLabel.Text = "Generated on:";
            // 
            // xrPictureBox3
            // 
            this.xrPictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("xrPictureBox3.Image")));
            this.xrPictureBox3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10.00001F);
            this.xrPictureBox3.Name = "xrPictureBox3";
            this.xrPictureBox3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrPictureBox3.SizeF = new System.Drawing.SizeF(68.26625F, 95.20842F);
            this.xrPictureBox3.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.xrPictureBox3.StylePriority.UsePadding = false;
            // 
            // lblReportTitle
            // 
            this.lblReportTitle.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Name")});
            this.lblReportTitle.Font = new System.Drawing.Font("Arial", 22F);
            this.lblReportTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(80)))), ((int)(((byte)(96)))));
            this.lblReportTitle.LocationFloat = new DevExpress.Utils.PointFloat(87.0163F, 27.08333F);
            this.lblReportTitle.Name = "lblReportTitle";
            this.lblReportTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblReportTitle.SizeF = new System.Drawing.SizeF(562.9837F, 43.54175F);
            this.lblReportTitle.StylePriority.UseFont = false;
            this.lblReportTitle.StylePriority.UseForeColor = false;
            this.lblReportTitle.StylePriority.UsePadding = false;
            // 
            // lblGeneratedOnHeader
            // 
            this.lblGeneratedOnHeader.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic);
            this.lblGeneratedOnHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(31)))), ((int)(((byte)(32)))));
            this.lblGeneratedOnHeader.LocationFloat = new DevExpress.Utils.PointFloat(87.0163F, 70.62508F);
            this.lblGeneratedOnHeader.Name = "lblGeneratedOnHeader";
            this.lblGeneratedOnHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGeneratedOnHeader.SizeF = new System.Drawing.SizeF(98F, 22F);
            this.lblGeneratedOnHeader.StylePriority.UseFont = false;
            this.lblGeneratedOnHeader.StylePriority.UseForeColor = false;
            this.lblGeneratedOnHeader.StylePriority.UsePadding = false;
            this.lblGeneratedOnHeader.Text = "Report type:";
            // 
            // lblGeneratedOn
            // 
            this.lblGeneratedOn.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "GeneratedOn")});
            this.lblGeneratedOn.Font = new System.Drawing.Font("Arial", 9F);
            this.lblGeneratedOn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblGeneratedOn.LocationFloat = new DevExpress.Utils.PointFloat(185.0163F, 92.62508F);
            this.lblGeneratedOn.Name = "lblGeneratedOn";
            this.lblGeneratedOn.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblGeneratedOn.SizeF = new System.Drawing.SizeF(464.9838F, 22F);
            this.lblGeneratedOn.StylePriority.UseFont = false;
            this.lblGeneratedOn.StylePriority.UseForeColor = false;
            this.lblGeneratedOn.StylePriority.UsePadding = false;
            // 
            // xrLine2
            // 
            this.xrLine2.BorderColor = System.Drawing.Color.Aqua;
            this.xrLine2.BorderWidth = 1F;
            this.xrLine2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(80)))), ((int)(((byte)(96)))));
            this.xrLine2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 125.0001F);
            this.xrLine2.Name = "xrLine2";
            this.xrLine2.SizeF = new System.Drawing.SizeF(650F, 12F);
            this.xrLine2.StylePriority.UseBackColor = false;
            this.xrLine2.StylePriority.UseBorderColor = false;
            this.xrLine2.StylePriority.UseBorderWidth = false;
            this.xrLine2.StylePriority.UseForeColor = false;
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBaseLabel1,
            this.lblPageInfo});
            this.PageFooter.HeightF = 38.62502F;
            this.PageFooter.Name = "PageFooter";
            // 
            // xrBaseLabel1
            // 
            this.xrBaseLabel1.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "Footer")});
            this.xrBaseLabel1.Font = new System.Drawing.Font("Arial", 9F);
            this.xrBaseLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.xrBaseLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0.02212524F, 9.999974F);
            this.xrBaseLabel1.Name = "xrBaseLabel1";
            this.xrBaseLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrBaseLabel1.SizeF = new System.Drawing.SizeF(114.6056F, 22F);
            this.xrBaseLabel1.StylePriority.UseFont = false;
            this.xrBaseLabel1.StylePriority.UseForeColor = false;
            this.xrBaseLabel1.StylePriority.UsePadding = false;
            // 
            // lblPageInfo
            // 
            this.lblPageInfo.Font = new System.Drawing.Font("Arial", 9F);
            this.lblPageInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(18)))), ((int)(((byte)(19)))));
            this.lblPageInfo.LocationFloat = new DevExpress.Utils.PointFloat(114.6277F, 9.999974F);
            this.lblPageInfo.Name = "lblPageInfo";
            this.lblPageInfo.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.lblPageInfo.SizeF = new System.Drawing.SizeF(535.3723F, 23.00001F);
            this.lblPageInfo.StylePriority.UseFont = false;
            this.lblPageInfo.StylePriority.UseForeColor = false;
            this.lblPageInfo.StylePriority.UsePadding = false;
            this.lblPageInfo.StylePriority.UseTextAlignment = false;
            this.lblPageInfo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // ReportBindingSource
            // 
            this.ReportBindingSource.DataSource = typeof(LANDETRO.SEP.Core.Reporting.Designers.BaseReportModel);
            // 
            // BaseReportDesigner
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.ReportHeader,
            this.PageFooter});
            this.DataSource = this.ReportBindingSource;
            this.Margins = new System.Drawing.Printing.Margins(100, 100, 33, 35);
            this.Version = "15.1";
            ((System.ComponentModel.ISupportInitialize)(this.ReportBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRLabel lblReportTitle;
        private DevExpress.XtraReports.UI.XRLabel lblGeneratedOnHeader;
        private DevExpress.XtraReports.UI.XRLabel lblGeneratedOn;
        private DevExpress.XtraReports.UI.XRLine xrLine2;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox3;
        private DevExpress.XtraReports.UI.XRLabel xrBaseLabel1;
        private System.Windows.Forms.BindingSource ReportBindingSource;
        private DevExpress.XtraReports.UI.XRLabel xrBaseLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrBaseGeneratedOnLabel;
    }
}

#pragma warning restore 1591
