/*
 * Turns device access alerts into rows of a DevExpress report and binds them to the layout built
 * in InitializeComponent. Generate asks AllHardwareDevicesByDeviceGenerator for a dictionary of
 * alert lists and flattens every list into one row collection on the model. It also sets the
 * generation time and the device list, then points the object data source at the model. Until
 * Generate runs, the data source holds only the model type, so it must be called before
 * GenerateReport renders anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models;
using LANDETRO.SEP.Core.Reporting.Generators.EndPointControl;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.Common.Utilities;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl
{
    public class AllHardwareDevicesByDeviceDesigner : BaseReportDesigner, IReportDesigner        
    {
        private const string Category = "AllHardwareDevicesByDeviceDesigner";

        private IContainer components;
        private GroupHeaderBand ReportGroupHeader;
        private XRLabel xrLabel2;
        private XRLabel xrLabel1;
        private XRLabel xrLabel3;
        private XRLine xrLine1;
        private DetailReportBand DetailReport;
        private DetailBand Detail1;
        private ObjectDataSource AllHardwareDevicesInDeviceBindSource;
        private GroupHeaderBand GroupHeader1;
        private GroupFooterBand GroupFooter1;
        private XRLabel xrLabel4;
        private XRLabel xrLabel5;
        private XRLabel xrLabel6;
        private XRLabel xrLabel7;
        private XRLine xrLine3;
        private XRLabel xrLabel8;
        private XRLabel xrLabel12;
        private XRLabel xrLabel11;
        private XRLabel xrLabel10;
        private XRLabel xrLabel9;

        public AllHardwareDevicesByDeviceDesigner(ReportConfigData configData) : base(new AllHardwareDevicesByDeviceModel(), configData)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the report to a designer container; unlike the other constructor, it passes no
        /// model or config data to the base.
        /// </summary>
        public AllHardwareDevicesByDeviceDesigner(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            try
            {

                // Declared outside the inner try so the results stay in scope afterwards; a null
                // table skips row filling but still binds the model.
                AllHardwareDevicesByDeviceGenerator generator = null;
                Dictionary<string, List<DeviceAccessAlert>> reportTable = null;
                try
                {
                    Logger.Info("GenerateAllHardwareDevicesByDevice: Generating table data for report...", Category);
                    generator = new AllHardwareDevicesByDeviceGenerator(ConfigData);
                    reportTable = generator.GenerateReportInfo();
                }
                catch (Exception e)
                {
                    // Logs and rethrows, so the outer catch logs the same failure a second time.
                    Logger.Error("GenerateAllHardwareDevicesByDevice: Generator call failed {0}", Category, e.ToString());
                    throw;
                }

                // If Model is not this type, no rows or metadata are set, yet Model is still bound
                // below.
                var model = Model as AllHardwareDevicesByDeviceModel;

                if (model != null)
                {
                    model.GeneratedOn = DateTime.Now;
                    if (reportTable != null)
                    {
                        model.DeviceNames = generator.Devices;
                        // Keys are ignored; rows are appended in the dictionary's enumeration
                        // order, and null lists are skipped by the ?. call.
                        foreach (var deviceAccessAlertList in reportTable)
                        {
                            deviceAccessAlertList.Value?.ForEach(p => model.AllHardwareDevicesByDeviceRowData.Add(new AllHardwareDevicesByDeviceTableData
                            {
                                DateTime = p.Date.ToLocalTime(),
                                DeviceCategory = p.Device,                                
                                MachineName = p.ComputerName,
                                UserName = p.UserName,
                                Status = p.Status
                            }));
                        }
                    }
                    Model = model;
                }
                // Replaces the design-time type with the filled instance so the bindings resolve
                // against real data.
                AllHardwareDevicesInDeviceBindSource.DataSource = Model;
            }
            catch (Exception e)
            {
                Logger.Error("GenerateAllHardwareDevicesByDevice: Failed with [{0}]", Category, e.ToString());
                throw;
            }
            return GenerateReport("All Hardware Devices used on a Device Report");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column x offsets 0, 135, 292.3 and 514.2 are shared by the header and detail labels.
        /// Their widths add up to about 650, matching the full-width lines.
        /// </summary>
        private void InitializeComponent()
        {
            this.ReportGroupHeader = new GroupHeaderBand();
            this.xrLine1 = new XRLine();
            this.xrLabel3 = new XRLabel();
            this.AllHardwareDevicesInDeviceBindSource = new ObjectDataSource();
            this.xrLabel2 = new XRLabel();
            this.xrLabel1 = new XRLabel();
            this.DetailReport = new DetailReportBand();
            this.Detail1 = new DetailBand();
            this.xrLabel12 = new XRLabel();
            this.xrLabel11 = new XRLabel();
            this.xrLabel10 = new XRLabel();
            this.xrLabel9 = new XRLabel();
            this.GroupHeader1 = new GroupHeaderBand();
            this.xrLabel8 = new XRLabel();
            this.xrLabel4 = new XRLabel();
            this.xrLabel5 = new XRLabel();
            this.xrLabel6 = new XRLabel();
            this.xrLabel7 = new XRLabel();
            this.GroupFooter1 = new GroupFooterBand();
            this.xrLine3 = new XRLine();
            ((ISupportInitialize)(this.AllHardwareDevicesInDeviceBindSource)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            // 
            // ReportGroupHeader
            // 
            this.ReportGroupHeader.Controls.AddRange(new XRControl[] {
            this.xrLine1,
            this.xrLabel3,
            this.xrLabel2,
            this.xrLabel1});
            this.ReportGroupHeader.HeightF = 84.62495F;
            this.ReportGroupHeader.Name = "ReportGroupHeader";
            // 
            // xrLine1
            // 
            this.xrLine1.ForeColor = Color.FromArgb(70, 80, 96);
            this.xrLine1.LocationFloat = new PointFloat(0F, 72.62494F);
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.SizeF = new SizeF(650F, 12F);
            this.xrLine1.StylePriority.UseForeColor = false;
            // 
            // xrLabel3
            // 
            this.xrLabel3.DataBindings.AddRange(new XRBinding[] {
            new XRBinding("Text", this.AllHardwareDevicesInDeviceBindSource, "DeviceNamesSummary")});
            this.xrLabel3.Font = new Font("Arial", 9F);
            this.xrLabel3.ForeColor = Color.FromArgb(102, 102, 102);
            this.xrLabel3.LocationFloat = new PointFloat(135F, 39.04166F);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel3.SizeF = new SizeF(515F, 22F);
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.StylePriority.UseForeColor = false;
            this.xrLabel3.StylePriority.UseTextAlignment = false;
            this.xrLabel3.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // AllHardwareDevicesInDeviceBindSource
            // 
            this.AllHardwareDevicesInDeviceBindSource.DataSource = typeof(AllHardwareDevicesByDeviceModel);
            this.AllHardwareDevicesInDeviceBindSource.Name = "AllHardwareDevicesInDeviceBindSource";
            // 
            // xrLabel2
            // 
            this.xrLabel2.Font = new Font("Arial", 9.75F, FontStyle.Italic);
            this.xrLabel2.LocationFloat = new PointFloat(0F, 39.04166F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel2.SizeF = new SizeF(135F, 22F);
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "Device(s):";
            this.xrLabel2.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Font = new Font("Arial", 11F, FontStyle.Bold);
            this.xrLabel1.LocationFloat = new PointFloat(0F, 10.00001F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.SizeF = new SizeF(650F, 23F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.StylePriority.UseTextAlignment = false;
            this.xrLabel1.Text = "REPORT PARAMETERS";
            this.xrLabel1.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new Band[] {
            this.Detail1,
            this.GroupHeader1,
            this.GroupFooter1});
            this.DetailReport.DataMember = "AllHardwareDevicesByDeviceRowData";
            this.DetailReport.DataSource = this.AllHardwareDevicesInDeviceBindSource;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new XRControl[] {
            this.xrLabel12,
            this.xrLabel11,
            this.xrLabel10,
            this.xrLabel9});
            this.Detail1.HeightF = 26.04167F;
            this.Detail1.Name = "Detail1";
            // 
            // xrLabel12
            // 
            this.xrLabel12.DataBindings.AddRange(new XRBinding[] {
            new XRBinding("Text", null, "AllHardwareDevicesByDeviceRowData.AccessStatus")});
            this.xrLabel12.Font = new Font("Arial", 9F);
            this.xrLabel12.LocationFloat = new PointFloat(514.1814F, 0F);
            this.xrLabel12.Name = "xrLabel12";
            this.xrLabel12.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel12.SizeF = new SizeF(135.7985F, 26.04167F);
            this.xrLabel12.StylePriority.UseFont = false;
            this.xrLabel12.StylePriority.UseTextAlignment = false;
            this.xrLabel12.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel11
            // 
            this.xrLabel11.DataBindings.AddRange(new XRBinding[] {
            new XRBinding("Text", null, "AllHardwareDevicesByDeviceRowData.UserName")});
            this.xrLabel11.Font = new Font("Arial", 9F);
            this.xrLabel11.LocationFloat = new PointFloat(292.3064F, 0F);
            this.xrLabel11.Name = "xrLabel11";
            this.xrLabel11.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel11.SizeF = new SizeF(221.8749F, 26.04167F);
            this.xrLabel11.StylePriority.UseFont = false;
            this.xrLabel11.StylePriority.UseTextAlignment = false;
            this.xrLabel11.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel10
            // 
            this.xrLabel10.DataBindings.AddRange(new XRBinding[] {
            new XRBinding("Text", null, "AllHardwareDevicesByDeviceRowData.DeviceCategory_Str")});
            this.xrLabel10.Font = new Font("Arial", 9F);
            this.xrLabel10.LocationFloat = new PointFloat(135F, 0F);
            this.xrLabel10.Name = "xrLabel10";
            this.xrLabel10.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel10.SizeF = new SizeF(157.3064F, 26.04167F);
            this.xrLabel10.StylePriority.UseFont = false;
            this.xrLabel10.StylePriority.UseTextAlignment = false;
            this.xrLabel10.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel9
            // 
            this.xrLabel9.DataBindings.AddRange(new XRBinding[] {
            new XRBinding("Text", null, "AllHardwareDevicesByDeviceRowData.DateTime_Str")});
            this.xrLabel9.Font = new Font("Arial", 9F);
            this.xrLabel9.LocationFloat = new PointFloat(0.02212524F, 0F);
            this.xrLabel9.Name = "xrLabel9";
            this.xrLabel9.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel9.SizeF = new SizeF(134.9779F, 26.04167F);
            this.xrLabel9.StylePriority.UseFont = false;
            this.xrLabel9.StylePriority.UseTextAlignment = false;
            this.xrLabel9.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new XRControl[] {
            this.xrLabel8,
            this.xrLabel4,
            this.xrLabel5,
            this.xrLabel6,
            this.xrLabel7});
            this.GroupHeader1.HeightF = 72.91667F;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // xrLabel8
            // 
            this.xrLabel8.BackColor = Color.FromArgb(77, 86, 102);
            this.xrLabel8.BorderColor = Color.FromArgb(37, 154, 226);
            this.xrLabel8.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.xrLabel8.ForeColor = Color.White;
            this.xrLabel8.LocationFloat = new PointFloat(292.3064F, 40.54165F);
            this.xrLabel8.Multiline = true;
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabel8.SizeF = new SizeF(221.8749F, 32.37502F);
            this.xrLabel8.StylePriority.UseBackColor = false;
            this.xrLabel8.StylePriority.UseBorderColor = false;
            this.xrLabel8.StylePriority.UseFont = false;
            this.xrLabel8.StylePriority.UseForeColor = false;
            this.xrLabel8.StylePriority.UsePadding = false;
            this.xrLabel8.StylePriority.UseTextAlignment = false;
            this.xrLabel8.Text = "User";
            this.xrLabel8.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel4
            // 
            this.xrLabel4.Font = new Font("Arial", 11F, FontStyle.Bold);
            this.xrLabel4.ForeColor = Color.FromArgb(75, 80, 96);
            this.xrLabel4.LocationFloat = new PointFloat(0F, 10.54166F);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.xrLabel4.SizeF = new SizeF(649.98F, 30F);
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.StylePriority.UseForeColor = false;
            this.xrLabel4.StylePriority.UsePadding = false;
            this.xrLabel4.StylePriority.UseTextAlignment = false;
            this.xrLabel4.Text = "Hardware Devices and Users to Whom Access Was Allowed or Denied";
            this.xrLabel4.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel5
            // 
            this.xrLabel5.BackColor = Color.FromArgb(77, 86, 102);
            this.xrLabel5.BorderColor = Color.FromArgb(37, 154, 226);
            this.xrLabel5.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.xrLabel5.ForeColor = Color.White;
            this.xrLabel5.LocationFloat = new PointFloat(0F, 40.54165F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabel5.SizeF = new SizeF(135F, 32.37502F);
            this.xrLabel5.StylePriority.UseBackColor = false;
            this.xrLabel5.StylePriority.UseBorderColor = false;
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.StylePriority.UseForeColor = false;
            this.xrLabel5.StylePriority.UsePadding = false;
            this.xrLabel5.StylePriority.UseTextAlignment = false;
            this.xrLabel5.Text = "Date and Time";
            this.xrLabel5.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel6
            // 
            this.xrLabel6.BackColor = Color.FromArgb(77, 86, 102);
            this.xrLabel6.BorderColor = Color.FromArgb(37, 154, 226);
            this.xrLabel6.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.xrLabel6.ForeColor = Color.White;
            this.xrLabel6.LocationFloat = new PointFloat(135F, 40.54165F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabel6.SizeF = new SizeF(157.3064F, 32.37502F);
            this.xrLabel6.StylePriority.UseBackColor = false;
            this.xrLabel6.StylePriority.UseBorderColor = false;
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.StylePriority.UseForeColor = false;
            this.xrLabel6.StylePriority.UsePadding = false;
            this.xrLabel6.StylePriority.UseTextAlignment = false;
            this.xrLabel6.Text = "Category";
            this.xrLabel6.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrLabel7
            // 
            this.xrLabel7.BackColor = Color.FromArgb(77, 86, 102);
            this.xrLabel7.BorderColor = Color.FromArgb(37, 154, 226);
            this.xrLabel7.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.xrLabel7.ForeColor = Color.White;
            this.xrLabel7.LocationFloat = new PointFloat(514.1814F, 40.54165F);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabel7.SizeF = new SizeF(135.7985F, 32.37502F);
            this.xrLabel7.StylePriority.UseBackColor = false;
            this.xrLabel7.StylePriority.UseBorderColor = false;
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.StylePriority.UseForeColor = false;
            this.xrLabel7.StylePriority.UsePadding = false;
            this.xrLabel7.StylePriority.UseTextAlignment = false;
            this.xrLabel7.Text = "Allowed/Denied";
            this.xrLabel7.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange(new XRControl[] {
            this.xrLine3});
            this.GroupFooter1.HeightF = 22.91667F;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // xrLine3
            // 
            this.xrLine3.ForeColor = Color.FromArgb(70, 80, 96);
            this.xrLine3.LocationFloat = new PointFloat(0F, 9.999974F);
            this.xrLine3.Name = "xrLine3";
            this.xrLine3.SizeF = new SizeF(650F, 12F);
            this.xrLine3.StylePriority.UseForeColor = false;
            // 
            // AllHardwareDevicesByDeviceDesigner
            // 
            this.Bands.AddRange(new Band[] {
            this.ReportGroupHeader,
            this.DetailReport});
            this.ComponentStorage.AddRange(new IComponent[] {
            this.AllHardwareDevicesInDeviceBindSource});
            this.Version = "15.1";
            this.Controls.SetChildIndex(this.DetailReport, 0);
            this.Controls.SetChildIndex(this.ReportGroupHeader, 0);
            ((ISupportInitialize)(this.AllHardwareDevicesInDeviceBindSource)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
        }
    }
}
