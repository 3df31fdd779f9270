#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using System.Linq;
    using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models;
    using LANDETRO.SEP.Store.Base.Data;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Client;
    using LANDETRO.SEP.Core.Reporting.Base;
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.Reporting.Dal;

    /// <summary>
    /// Represents the report designer.
    /// Ideally, a report designer should be inherited from this class 
    /// and specify needed bindings and styles in its constructor.
    /// </summary>
    public partial class BaseReportDesigner : XtraReport
    {
        #region Member Fields

        /// <summary>
        /// Path to where the report file will be saved
        /// </summary>
        public string PathWhereReportIsLocated = "";

        /// <summary>
        /// The main data model in the report. We need to have it public so that it can be set from outside.
        /// </summary>
        public BaseReportModel Model;

        /// <summary>
        /// Holds the Report configuration for this report
        /// </summary>
        public ReportConfigData ConfigData;

        /// <summary>
        /// Default category for log messages
        /// </summary>
        private const string _baseCat = "BaseReportDesigner";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseReportDesigner"/> class.
        /// </summary>
        public BaseReportDesigner()
        {
            // This constructor leaves Model and ConfigData null, so they must be assigned before
            // GenerateReport or any group lookup is called. Otherwise those calls fail with a
            // NullReferenceException.
            InitializeComponent();
        }

        /// <summary>
        /// Sets the report designer to Landscape mode
        /// </summary>
        public void SetAsLandscape()
        {
            // Only the header and footer widths change here; the page orientation itself is not
            // set by this method. Each new width fills the space to the right of its control. For
            // example, the title starts at 87 and 87 + 812 = 899, which roughly matches the
            // 900-wide separator line. In portrait, 87 + 563 = 650, the same as the line's 650.
            this.lblReportTitle.WidthF = 812;
            // The type label starts at 185, so 185 + 714 = 899 lines up with the widened title and
            // separator.
            this.xrBaseLabel3.WidthF = 714;
            this.lblGeneratedOn.WidthF = 714;
            this.xrLine2.WidthF = 900;
            // The page info starts at about 114.6, so 114.6 + 785 ≈ 900 keeps the right-aligned
            // page number at the right end of the landscape line.
            this.lblPageInfo.WidthF = 785;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseReportDesigner"/> class.
        /// </summary>
        /// <param name="model">
        /// The model which will be displayed in the report.
        /// </param>
        /// <param name="configData">
        /// The configuration Data for the report.
        /// </param>
        public BaseReportDesigner(BaseReportModel model, ReportConfigData configData)
        {
            // Both model and configData must be non-null, because they are dereferenced right
            // away. The model fields are filled before InitializeComponent, but the report is
            // bound to the model only in GenerateReport.
            this.ConfigData = configData;
            this.Model = model;
            this.Model.Footer = Properties.Settings.Default.FooterText;
            // This creation time is taken when the designer is built, not when the file is
            // exported or registered. GenerateReport records its own, later timestamp.
            this.Model.GeneratedOn = DateTime.Now;
            this.Model.Name = configData.Name;

            this.InitializeComponent();
        }
        #endregion

        #region Get Group Names
        /// <summary>
        /// Returns a list of group names of the passed groups
        /// </summary>
        /// <param name="grpGuids">
        /// The group guids to query.
        /// </param>
        /// <returns>
        /// List of strings each which represents a group name.
        /// </returns>
        public List<string> EvaluateGroupNames(List<string> grpGuids)
        {
            // The result keeps the order of grpGuids. A duplicate guid yields a duplicate name,
            // and a guid with no matching group is skipped silently, so the result can be shorter
            // than the input.
            var grpNames = new List<string>();

            CSGroups tenantGroups = null;
            Group grp = null;

            // No error leaves this method. A service failure, or a null grpGuids, is logged and
            // whatever names were collected so far are returned, possibly none.
            try
            {
                using (CsClient client = new CsClient())
                {
                    tenantGroups = client.GetGroups(this.ConfigData.TenantName);
                }

                // A null result from the service is treated like no groups and gives an empty
                // list.
                if (tenantGroups != null)
                {
                    grpGuids.ForEach((grpGguid) =>
                    {
                        grp = tenantGroups.FindGroup(grpGguid);
                        if (grp != null)
                        {
                            grpNames.Add(grp.DisplayName);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed getting group names for designer", _baseCat, new object[] { e.ToString() });
            }

            return grpNames;
        }

        /// <summary>
        /// Gets all group names (except unclassified)
        /// </summary>
        /// <returns>
        /// List of strings each which represents a group name.
        /// </returns>
        public List<string> GetGroupNames()
        {
            List<string> grpNames = new List<string>();

            CSGroups allGroups = null;

            // As with EvaluateGroupNames, failures are logged and an empty or partial list is
            // returned instead of throwing.
            try
            {
                using (CsClient client = new CsClient())
                {
                    allGroups = client.GetGroups(this.ConfigData.TenantName);
                }

                if (allGroups != null)
                {
                    allGroups.Groups.ForEach((g) =>
                    {
                        // The unclassified group is excluded by a case-insensitive guid match.
                        // Every other group is listed in the order the service returns them.
                        if (!g.Guid.Equals(LANDETRO.SEP.Core.ConfigurationService.Base.Group.UNCLASSIFIED_GRP_GUID, StringComparison.OrdinalIgnoreCase))
                        {
                            grpNames.Add(g.DisplayName);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed getting group names", _baseCat, new object[] { e.ToString() });
            }

            return grpNames;
        }

        #endregion

        /// <summary>
        /// Generates the report.
        /// </summary>
        /// <param name="reportTypeName">
        /// Name of the report, used to generate the file name
        /// </param>
        /// <returns>
        /// The <see cref="GenerateReportResult"/>.
        /// </returns>
        public GenerateReportResult GenerateReport(string reportTypeName)
        {
            try
            {
                // One id is used for the file path, the store record and the returned result, so
                // they stay linked. It must be generated before the path is built.
                string _reportId = Guid.NewGuid().ToString();
                // The type is set and the model bound right before export. Any model changes made
                // after this point will not appear in the file.
                this.Model.Type = reportTypeName;
                this.ReportBindingSource.DataSource = this.Model;

                // The file extension and location depend on the document type, so the path must be
                // built with the same type that is switched on below.
                this.PathWhereReportIsLocated = ReportFileProvider.GetThePathToTheReport(_reportId, ConfigData.TenantName, ConfigData.ReportDocumentType);

                // Exporting printable report to the report location in the configured format.
                switch (ConfigData.ReportDocumentType)
                {
                    case ReportDocumentType.Pdf:
                        Logger.Info("Exporting report to path : {0}...", _baseCat, new object[] { this.PathWhereReportIsLocated });
                        this.ExportToPdf(this.PathWhereReportIsLocated);
                        break;
                    case ReportDocumentType.Excel:
                        Logger.Info("Exporting report to path : {0}...", _baseCat, new object[] { this.PathWhereReportIsLocated });
                        this.ExportToXlsx(this.PathWhereReportIsLocated);
                        break;
                    // An unsupported document type is logged here and then logged again by the
                    // outer catch before being rethrown. No file is written and nothing is
                    // registered.
                    default:
                        Logger.Error("Report type specified {0} not accepted!", _baseCat, new object[] { ConfigData.ReportDocumentType });
                        throw new Exception("Report type specified not accepted!");
                }

                Logger.Info("Getting report file info..", _baseCat);
                var reportInfo = new FileInfo(this.PathWhereReportIsLocated);

                Logger.Info("Registering report to Store...", _baseCat);
                // The store record gets its own DateTime.Now, which is later than the GeneratedOn
                // value printed in the report.
                var report = new Report(ConfigData, _reportId, this.PathWhereReportIsLocated, DateTime.Now);
                // Registration happens only after a successful export. If the store call fails,
                // the exported file remains on disk but is not registered.
                ReportConfigurationProvider.Instance.AddReport(report, ConfigData.TenantName);
                Logger.Info("Report registered on store", _baseCat);
                return new GenerateReportResult(_reportId, ConfigData.ReportTypeId, ConfigData.ReportDocumentType);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed while finalising report and submitting to Store {0}", _baseCat, new object[] { exception });
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        #region Asset tracking data method

        /// <summary>
        /// Populates rowData with motherboard data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void MotherboardsData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            // Each hardware section catches its own errors, so one bad section does not stop the
            // rest of the device row from being filled. A null Hardware or section only logs the
            // message.
            try
            {
                var motherBoard = row.Hardware.Motherboard;

                rowData.Motherboards.Add
                    (
                        new MotherboardsModel()
                        {
                            Manufacturer = this.CheckIfValueIsNull(motherBoard.BoardManufacturer),
                            BIOSName = this.CheckIfValueIsNull(motherBoard.BiosName),
                            BiosReleaseDate = this.CheckIfValueIsNull(motherBoard.BiosReleaseDate.ToString()),
                            BiosSerial = this.CheckIfValueIsNull(motherBoard.BiosSerialNumber),
                            BIOSVendor = this.CheckIfValueIsNull(motherBoard.BiosVendor),
                            SerialNumber = this.CheckIfValueIsNull(motherBoard.SerialNumber),
                            Version = this.CheckIfValueIsNull(motherBoard.BiosVersion)
                        }
                    );

            }
            catch (Exception exception)
            {
                Logger.Error("MotherboardsData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates rowData with storage device data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void StorageDevicesData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            try
            {
                // If an item fails partway through, the entries already added for earlier items
                // stay in the row.
                row.Hardware.StorageDevices.ForEach((storDev) => rowData.StorageDevices.Add
                    (
                        new StorageDevicesModel()
                        {
                            Name = this.CheckIfValueIsNull(storDev.Name),
                            Manufacturer = this.CheckIfValueIsNull(storDev.Manufacturer),
                            Type = this.CheckIfValueIsNull(storDev.MediaType.ToString()),
                            Interface = this.CheckIfValueIsNull(storDev.InterfaceType),
                            Partition = this.CheckIfValueIsNull(storDev.MountedPartitions),
                            Size = this.CheckIfValueIsNull(storDev.Size.ToString()),
                            SerialNumber = this.CheckIfValueIsNull(storDev.SerialNumber)
                        }
                    )
                );
            }
            catch (Exception exception)
            {
                Logger.Error("StorageDevicesData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates rowData with local drive data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void LocalDrivesData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            try
            {
                row.Hardware.Drives.ForEach((drive) => rowData.LocalDrives.Add
                    (
                        new LocalDrivesModel()
                        {
                            PartitionName = this.CheckIfValueIsNull(drive.Name),
                            FreeSpace = this.CheckIfValueIsNull(drive.FreeSpace.ToString()),
                            TotalSpace = this.CheckIfValueIsNull(drive.TotalSpace.ToString())
                        }
                    )
               );
            }
            catch (Exception exception)
            {
                Logger.Error("LocalDrivesData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates rowData with USB device data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void USBDevicesData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            try
            {
                row.Hardware.UsbDevices.ForEach((usb) => rowData.USBDevices.Add
                    (
                        new USBDevicesModel()
                        {
                            Name = this.CheckIfValueIsNull(usb.Name),
                            Vendor = this.CheckIfValueIsNull(usb.Vendor)
                        }
                    )
               );
            }
            catch (Exception exception)
            {
                Logger.Error("USBDevicesData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates rowData with other device data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void OtherDevicesData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            try
            {
                row.Hardware.HardwareDevices.ForEach((hard) => rowData.OtherDevices.Add
                    (
                        new OtherDevicesModel()
                        {
                            Name = this.CheckIfValueIsNull(hard.Name),
                            Class = this.CheckIfValueIsNull(hard.ClassGuid),
                            Vendor = this.CheckIfValueIsNull(hard.Vendor)
                        }
                    )
              );
            }
            catch (Exception exception)
            {
                Logger.Error("OtherDevicesData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates rowData with display adapter data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void DisplayAdaptersData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            try
            {
                row.Hardware.DisplayAdapters.ForEach((da) => rowData.DisplayAdapters.Add
                    (
                        new DisplayAdaptersModel()
                        {
                            Name = this.CheckIfValueIsNull(da.Name),
                            Vendor = this.CheckIfValueIsNull(da.Manufacturer)
                        }
                    )
                );
            }
            catch (Exception exception)
            {
                Logger.Error("DisplayAdaptersData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates rowData with memory data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void MemoryData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            try
            {
                var memory = row.Hardware.Memory;

                rowData.Memory.Add
                    (
                        new MemoryModel()
                        {
                            FreeRAM = this.CheckIfValueIsNull(memory.FreePhysicalMemory.ToString()),
                            FreeVirtualMemory = this.CheckIfValueIsNull(memory.FreeVirtualMemory.ToString()),
                            RAMSize = this.CheckIfValueIsNull(memory.PhysicalMemory.ToString()),
                            VirtualMemorySize = this.CheckIfValueIsNull(memory.VirtualMemory.ToString())
                        }
                    );
            }
            catch (Exception exception)
            {
                Logger.Error("MemoryData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates rowData with processor data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        public void ProcessorsData(HardwareRowTableModel rowData, AssetTrackingInfo row)
        {
            // This is the only section that checks Hardware for null first. Its try/catch wraps
            // each processor, so one bad entry is skipped while the others are still added.
            if (row.Hardware != null)
            {
                row.Hardware.Processors.ForEach((prc) =>
                {
                    try
                    {
                        rowData.Processors.Add
                        (
                            new ProcessorsModel()
                            {
                                Name = this.CheckIfValueIsNull(prc.Description),
                                Speed = this.CheckIfValueIsNull(prc.Speed.ToString()),
                                Vendor = this.CheckIfValueIsNull(prc.Vendor)
                            }
                        );
                    }
                    catch (Exception exception)
                    {
                        Logger.Error("ProcessorsData: " + exception.Message, _baseCat);
                    }
                });
            }
        }

        /// <summary>
        /// Populates rowData with network device data
        /// </summary>
        /// <param name="rowData">
        /// The row data.
        /// </param>
        /// <param name="info">
        /// The info.
        /// </param>
        public void NetworkDeviceData(HardwareRowTableModel rowData, LANDETRO.SEP.Store.Base.Data.AssetTrackingInfo info)
        {
            try
            {
                var wired = info.Hardware.WiredPhysicalDevices;
                var wireless = info.Hardware.WirelessPhysicalDevices;
                var virt = info.Hardware.VirtualDevices;

                // Each of the three device lists may be null on its own and is then skipped.
                // Entries keep the order wired, then wireless, then virtual.
                if (wired != null)
                {
                    foreach (var d in wired)
                    {
                        rowData.NetworkDevices.Add
                            (
                                new NetworkDevicesModel()
                                {
                                    Type = this.CheckIfValueIsNull("Wired"),
                                    Status = this.CheckIfValueIsNull(d.Status),
                                    Hardware = this.CheckIfValueIsNull(d.Name),
                                    IPAddress = this.CheckIfValueIsNull(d.IpAddresses),
                                    NetworkMask = this.CheckIfValueIsNull(d.Nmask),
                                    Gateway = this.CheckIfValueIsNull(d.Gateways),
                                    DNSServer = this.CheckIfValueIsNull(d.DnsServers),
                                    DHCPServer = this.CheckIfValueIsNull(d.DhcpServer),
                                    DHCPServerIcon = this.CheckIfValueIsNull(d.DhcpEnabled),
                                    Hostname = this.CheckIfValueIsNull(d.HostName),
                                    MACAddress = this.CheckIfValueIsNull(d.MacAddress)
                                }
                            );
                    }
                }

                if (wireless != null)
                {
                    foreach (var d in wireless)
                    {
                        rowData.NetworkDevices.Add
                            (
                                new NetworkDevicesModel()
                                {
                                    Type = "Wireless",
                                    Status = this.CheckIfValueIsNull(d.Status),
                                    Hardware = this.CheckIfValueIsNull(d.Name),
                                    IPAddress = this.CheckIfValueIsNull(d.IpAddresses),
                                    NetworkMask = this.CheckIfValueIsNull(d.Nmask),
                                    Gateway = this.CheckIfValueIsNull(d.Gateways),
                                    DNSServer = this.CheckIfValueIsNull(d.DnsServers),
                                    DHCPServer = this.CheckIfValueIsNull(d.DhcpServer),
                                    DHCPServerIcon = this.CheckIfValueIsNull(d.DhcpEnabled),
                                    Hostname = this.CheckIfValueIsNull(d.HostName),
                                    MACAddress = this.CheckIfValueIsNull(d.MacAddress)
                                }
                            );
                    }
                }

                if (virt != null)
                {
                    foreach (var d in virt)
                    {
                        rowData.NetworkDevices.Add
                            (
                                new NetworkDevicesModel()
                                {
                                    Type = "Virtual",
                                    Status = this.CheckIfValueIsNull(d.Status),
                                    Hardware = this.CheckIfValueIsNull(d.Name),
                                    IPAddress = this.CheckIfValueIsNull(d.IpAddresses),
                                    NetworkMask = this.CheckIfValueIsNull(d.Nmask),
                                    Gateway = this.CheckIfValueIsNull(d.Gateways),
                                    DNSServer = this.CheckIfValueIsNull(d.DnsServers),
                                    DHCPServer = this.CheckIfValueIsNull(d.DhcpServer),
                                    DHCPServerIcon = this.CheckIfValueIsNull(d.DhcpEnabled),
                                    Hostname = this.CheckIfValueIsNull(d.HostName),
                                    MACAddress = this.CheckIfValueIsNull(d.MacAddress)
                                }
                            );
                    }
                }

            }
            catch (Exception exception)
            {
                Logger.Error("NetworkDeviceData: " + exception.Message, _baseCat);
            }
        }

        /// <summary>
        /// Populates model with anti-phishing software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void AntiPhishingSoftwareData(List<SoftwareTableRowModel> model, List<AntiPhishingSoftware> soft, string group, string device)
        {
            // A null soft list, or an item with a null Software, throws here, because these
            // software methods have no try/catch. The exception reaches the caller, and rows added
            // before the failure stay in the model.
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "AntiPhising",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with anti-spyware software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void AntispywareSoftwareData(List<SoftwareTableRowModel> model, List<AntispywareSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Antispyware",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with antivirus software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void AntivirusSoftwareData(List<SoftwareTableRowModel> model, List<AntivirusSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Antivirus",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with backup client software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void BackupClientSoftwareData(List<SoftwareTableRowModel> model, List<BackupClientSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Backup",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with data loss prevention software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void DataLossPreventionSoftwareData(List<SoftwareTableRowModel> model, List<DataLossPreventionSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Data Loss Prevention",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }
        /// <summary>
        /// Populates model with device access control software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void DeviceAccessControlSoftwareData(List<SoftwareTableRowModel> model, List<DeviceAccessControlSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Device Access Control",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with disk encryption software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void DiskEncryptionSoftwareData(List<SoftwareTableRowModel> model, List<DiskEncryptionSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Disk Encryption",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with firewall software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void FirewallSoftwareData(List<SoftwareTableRowModel> model, List<FirewallSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Firewall",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with health agent software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void HealthAgentSoftwareData(List<SoftwareTableRowModel> model, List<HealthAgentSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Health Agent",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)

                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with instant messenger software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void InstantMessengerSoftwareData(List<SoftwareTableRowModel> model, List<InstantMessengerSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Instant Messenger",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)

                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with peer-to-peer software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void P2pSoftwareData(List<SoftwareTableRowModel> model, List<P2pSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Peer to Peer",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with patch management software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void PatchManagementSoftwareData(List<SoftwareTableRowModel> model, List<PatchManagementSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Patch Management",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with URL Filtering software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void UrlFilteringSoftwareData(List<SoftwareTableRowModel> model, List<UrlFilteringSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "URL Filtering",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)

                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with virtual machine software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void VirtualMachineSoftwareData(List<SoftwareTableRowModel> model, List<VirtualMachineSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Virtual Machines",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }

        /// <summary>
        /// Populates model with virtual private network client software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void VpnClientSoftwareData(List<SoftwareTableRowModel> model, List<VpnClientSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "VPN Client",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }
        /// <summary>
        /// Populates model with web browser software data
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="soft">
        /// The software.
        /// </param>
        /// <param name="group">
        /// The group name.
        /// </param>
        /// <param name="device">
        /// The device name.
        /// </param>
        public void WebBrowserSoftwareData(List<SoftwareTableRowModel> model, List<WebBrowserSoftware> soft, string group, string device)
        {
            foreach (var s in soft)
            {
                model.Add
                    (
                        new SoftwareTableRowModel()
                        {
                            Group = group,
                            DeviceName = device,
                            Category = "Web Browser",
                            ApplicationName = this.CheckIfValueIsNull(s.Software.Name),
                            Version = this.CheckIfValueIsNull(s.Software.Version),
                            Publisher = this.CheckIfValueIsNull(s.Software.VendorName)
                        }
                    );
            }
        }
        #endregion

        /// <summary>
        /// Checks if a string is null or empty
        /// Returns N/A if empty .
        /// </summary>
        /// <param name="value">
        /// The value to check.
        /// </param>
        /// <returns>
        /// Value passed.
        /// </returns>
        public string CheckIfValueIsNull(string value)
        {
            // Null, empty and whitespace-only values all become N/A. Any other value is returned
            // unchanged, including its leading and trailing spaces.
            if (string.IsNullOrWhiteSpace(value))
            {
                return "N/A";
            }

            return value;
        }

        /// <summary>
        /// Generates the appropriate model object (depending on hardware type) corresponding
        /// to the specified generator results and adds it to the list of HardwareRowTableModel
        /// </summary>
        /// <param name="generatorResult"></param>
        /// <param name="hardwareRowTable"></param>
        /// <param name="category"></param>
        /// <param name="isHardwareByDevice">
        /// Indicates if we generate for hardware by device
        /// </param>
        /// <param name="deviceNames">
        /// A List containing all devices reported
        /// </param>
        protected void SetHardwareTable(Dictionary<string, List<AssetTrackingInfo>> generatorResult,
            List<HardwareRowTableModel> hardwareRowTable,
            string category,
            bool isHardwareByDevice,
            List<string> deviceNames)
        {
            HardwareRowTableModel rowData = null;

            // A null generator result adds nothing and only logs an info message under the
            // caller's category.
            if (generatorResult != null)
            {
                foreach (KeyValuePair<string, List<AssetTrackingInfo>> grpResults in generatorResult)
                {
                    grpResults.Value.ForEach((row) =>
                    {
                        // Rows are keyed by host name, compared case-insensitively across all
                        // groups. The first group in which a host appears owns its row, and later
                        // occurrences, even in other groups, are ignored. A null HostName never
                        // matches, so each such entry produces a new row.
                        rowData = hardwareRowTable.FirstOrDefault(rowTableModel => row.HostName != null && string.Equals(rowTableModel.DeviceName, row.HostName, StringComparison.InvariantCultureIgnoreCase));
                        if (rowData == null)
                        {
                            rowData = new HardwareRowTableModel()
                            {
                                Group = grpResults.Key,
                                DeviceName = row.HostName
                            };

                            // The sections are filled only when the row is first created. Data
                            // from duplicate occurrences of the same host is never merged in.
                            NetworkDeviceData(rowData, row);
                            ProcessorsData(rowData, row);
                            MemoryData(rowData, row);
                            DisplayAdaptersData(rowData, row);
                            OtherDevicesData(rowData, row);
                            USBDevicesData(rowData, row);
                            LocalDrivesData(rowData, row);
                            StorageDevicesData(rowData, row);
                            MotherboardsData(rowData, row);

                            // This Contains check is case-sensitive, unlike the row lookup above.
                            // A name that differs only in case from one already in deviceNames is
                            // therefore added again.
                            if (isHardwareByDevice && deviceNames != null &&
                                !deviceNames.Contains(row.HostName))
                            {
                                deviceNames.Add(row.HostName);
                            }

                            // The row is added after all its sections are filled, so the lookup
                            // above never sees a half-built row.
                            hardwareRowTable.Add(rowData);
                        }
                    });
                }
            }
            else
            {
                Logger.Info("No data returned from generator", category);
            }
        }
    }
}
#pragma warning restore 1591
