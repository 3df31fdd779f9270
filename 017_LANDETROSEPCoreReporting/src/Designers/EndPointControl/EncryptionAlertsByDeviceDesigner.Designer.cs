namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl
{
    partial class EncryptionAlertsByDeviceDesigner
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionAlertsByDeviceDesigner));
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.EncryptionAlertsDetail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLabelDate = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelDateValue = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelUserName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelUserNameValue = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelComputerName = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelComputerNameValue = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelDeviceCategory = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelDeviceCategoryValue = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelEncrypted = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelEncryptedValue = new DevExpress.XtraReports.UI.XRLabel();
            this.GroupHeaderDevice = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrLabelDeviceName = new DevExpress.XtraReports.UI.XRLabel();
            this.EncryptionAlertsByDeviceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.EncryptionAlertsByDeviceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.EncryptionAlertsDetail,
            this.GroupHeaderDevice});
            this.DetailReport.DataMember = "EncryptionAlertsTable";
            this.DetailReport.DataSource = this.EncryptionAlertsByDeviceBindingSource;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // EncryptionAlertsDetail
            // 
            this.EncryptionAlertsDetail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabelDate,
            this.xrLabelDateValue,
            this.xrLabelUserName,
            this.xrLabelUserNameValue,
            this.xrLabelComputerName,
            this.xrLabelComputerNameValue,
            this.xrLabelDeviceCategory,
            this.xrLabelDeviceCategoryValue,
            this.xrLabelEncrypted,
            this.xrLabelEncryptedValue});
            resources.ApplyResources(this.EncryptionAlertsDetail, "EncryptionAlertsDetail");
            this.EncryptionAlertsDetail.Name = "EncryptionAlertsDetail";
            // 
            // xrLabelDate
            // 
            resources.ApplyResources(this.xrLabelDate, "xrLabelDate");
            this.xrLabelDate.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabelDate.Multiline = true;
            this.xrLabelDate.Name = "xrLabelDate";
            this.xrLabelDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelDate.StylePriority.UseBackColor = false;
            this.xrLabelDate.StylePriority.UseBorderColor = false;
            this.xrLabelDate.StylePriority.UseBorders = false;
            this.xrLabelDate.StylePriority.UseFont = false;
            this.xrLabelDate.StylePriority.UseForeColor = false;
            this.xrLabelDate.StylePriority.UsePadding = false;
            this.xrLabelDate.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelDateValue
            // 
            this.xrLabelDateValue.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.DateTime")});
            resources.ApplyResources(this.xrLabelDateValue, "xrLabelDateValue");
            this.xrLabelDateValue.Name = "xrLabelDateValue";
            this.xrLabelDateValue.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelDateValue.StylePriority.UseFont = false;
            // 
            // xrLabelUserName
            // 
            resources.ApplyResources(this.xrLabelUserName, "xrLabelUserName");
            this.xrLabelUserName.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabelUserName.Multiline = true;
            this.xrLabelUserName.Name = "xrLabelUserName";
            this.xrLabelUserName.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelUserName.StylePriority.UseBackColor = false;
            this.xrLabelUserName.StylePriority.UseBorderColor = false;
            this.xrLabelUserName.StylePriority.UseBorders = false;
            this.xrLabelUserName.StylePriority.UseFont = false;
            this.xrLabelUserName.StylePriority.UseForeColor = false;
            this.xrLabelUserName.StylePriority.UsePadding = false;
            this.xrLabelUserName.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelUserNameValue
            // 
            this.xrLabelUserNameValue.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.UserName")});
            resources.ApplyResources(this.xrLabelUserNameValue, "xrLabelUserNameValue");
            this.xrLabelUserNameValue.Name = "xrLabelUserNameValue";
            this.xrLabelUserNameValue.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelUserNameValue.StylePriority.UseFont = false;
            this.xrLabelUserNameValue.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelComputerName
            // 
            resources.ApplyResources(this.xrLabelComputerName, "xrLabelComputerName");
            this.xrLabelComputerName.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabelComputerName.Multiline = true;
            this.xrLabelComputerName.Name = "xrLabelComputerName";
            this.xrLabelComputerName.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelComputerName.StylePriority.UseBackColor = false;
            this.xrLabelComputerName.StylePriority.UseBorderColor = false;
            this.xrLabelComputerName.StylePriority.UseBorders = false;
            this.xrLabelComputerName.StylePriority.UseFont = false;
            this.xrLabelComputerName.StylePriority.UseForeColor = false;
            this.xrLabelComputerName.StylePriority.UsePadding = false;
            this.xrLabelComputerName.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelComputerNameValue
            // 
            this.xrLabelComputerNameValue.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.ComputerName")});
            resources.ApplyResources(this.xrLabelComputerNameValue, "xrLabelComputerNameValue");
            this.xrLabelComputerNameValue.Name = "xrLabelComputerNameValue";
            this.xrLabelComputerNameValue.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelComputerNameValue.StylePriority.UseFont = false;
            // 
            // xrLabelDeviceCategory
            // 
            resources.ApplyResources(this.xrLabelDeviceCategory, "xrLabelDeviceCategory");
            this.xrLabelDeviceCategory.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabelDeviceCategory.Multiline = true;
            this.xrLabelDeviceCategory.Name = "xrLabelDeviceCategory";
            this.xrLabelDeviceCategory.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelDeviceCategory.StylePriority.UseBackColor = false;
            this.xrLabelDeviceCategory.StylePriority.UseBorderColor = false;
            this.xrLabelDeviceCategory.StylePriority.UseBorders = false;
            this.xrLabelDeviceCategory.StylePriority.UseFont = false;
            this.xrLabelDeviceCategory.StylePriority.UseForeColor = false;
            this.xrLabelDeviceCategory.StylePriority.UsePadding = false;
            this.xrLabelDeviceCategory.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelDeviceCategoryValue
            // 
            this.xrLabelDeviceCategoryValue.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.DeviceCategory")});
            resources.ApplyResources(this.xrLabelDeviceCategoryValue, "xrLabelDeviceCategoryValue");
            this.xrLabelDeviceCategoryValue.Name = "xrLabelDeviceCategoryValue";
            this.xrLabelDeviceCategoryValue.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelDeviceCategoryValue.StylePriority.UseFont = false;
            // 
            // xrLabelEncrypted
            // 
            resources.ApplyResources(this.xrLabelEncrypted, "xrLabelEncrypted");
            this.xrLabelEncrypted.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabelEncrypted.Name = "xrLabelEncrypted";
            this.xrLabelEncrypted.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabelEncrypted.StylePriority.UseBackColor = false;
            this.xrLabelEncrypted.StylePriority.UseBorderColor = false;
            this.xrLabelEncrypted.StylePriority.UseBorders = false;
            this.xrLabelEncrypted.StylePriority.UseFont = false;
            this.xrLabelEncrypted.StylePriority.UseForeColor = false;
            this.xrLabelEncrypted.StylePriority.UsePadding = false;
            this.xrLabelEncrypted.StylePriority.UseTextAlignment = false;
            // 
            // xrLabelEncryptedValue
            // 
            this.xrLabelEncryptedValue.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.Encrypted")});
            resources.ApplyResources(this.xrLabelEncryptedValue, "xrLabelEncryptedValue");
            this.xrLabelEncryptedValue.Name = "xrLabelEncryptedValue";
            this.xrLabelEncryptedValue.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelEncryptedValue.StylePriority.UseFont = false;
            // 
            // GroupHeaderDevice
            // 
            this.GroupHeaderDevice.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabelDeviceName});
            this.GroupHeaderDevice.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] {
            new DevExpress.XtraReports.UI.GroupField("DeviceName", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
            resources.ApplyResources(this.GroupHeaderDevice, "GroupHeaderDevice");
            this.GroupHeaderDevice.Name = "GroupHeaderDevice";
            // 
            // xrLabelDeviceName
            // 
            this.xrLabelDeviceName.DataBindings.AddRange(new DevExpress.XtraReports.UI.XRBinding[] {
            new DevExpress.XtraReports.UI.XRBinding("Text", null, "EncryptionAlertsTable.DeviceName")});
            resources.ApplyResources(this.xrLabelDeviceName, "xrLabelDeviceName");
            this.xrLabelDeviceName.Name = "xrLabelDeviceName";
            this.xrLabelDeviceName.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabelDeviceName.StylePriority.UseFont = false;
            // 
            // EncryptionAlertsByDeviceBindingSource
            // 
            this.EncryptionAlertsByDeviceBindingSource.DataSource = typeof(LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models.EncryptionAlertsByDeviceModel);
            // 
            // EncryptionAlertsByDeviceDesigner
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.DetailReport});
            this.DataSource = this.EncryptionAlertsByDeviceBindingSource;
            resources.ApplyResources(this, "$this");
            this.Version = "15.1";
            this.Controls.SetChildIndex(this.DetailReport, 0);
            ((System.ComponentModel.ISupportInitialize)(this.EncryptionAlertsByDeviceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private System.Windows.Forms.BindingSource EncryptionAlertsByDeviceBindingSource;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeaderDevice;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDeviceName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDate;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDateValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUserName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUserNameValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelComputerName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelComputerNameValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDeviceCategory;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDeviceCategoryValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelEncrypted;
        private DevExpress.XtraReports.UI.XRLabel xrLabelEncryptedValue;
        private DevExpress.XtraReports.UI.DetailBand EncryptionAlertsDetail;
    }
}
