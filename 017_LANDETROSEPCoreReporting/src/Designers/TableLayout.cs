#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers
{
    using System.Drawing;
    using DevExpress.Utils;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;

    /// <summary>
    /// Builds the bands the report designers share: a caption line bound to a member of the model,
    /// and a table listing a collection of the model with a header row.
    /// </summary>
    internal static class TableLayout
    {
        private const float PageWidth = 650F;
        private const float RowHeight = 22F;

        /// <summary>
        /// A band printed once: the caption followed by the value of member.
        /// </summary>
        public static GroupHeaderBand Caption(object dataSource, string name, string caption, string member)
        {
            var band = new GroupHeaderBand { Name = name, HeightF = RowHeight };
            band.Controls.AddRange(new XRControl[]
            {
                Label(name + "Caption", caption, 0F, 100F, true),
                Bound(name + "Value", dataSource, member, 100F, PageWidth - 100F)
            });
            return band;
        }

        /// <summary>
        /// A band listing every item of dataMember: a header row of captions, then one row per item
        /// with the members named. columns holds caption and member pairs.
        /// </summary>
        public static DetailReportBand Table(object dataSource, string dataMember, int level, params string[] columns)
        {
            string name = dataMember.Replace(".", string.Empty);
            int count = columns.Length / 2;
            float width = PageWidth / count;
            var header = new GroupHeaderBand { Name = name + "Header", HeightF = RowHeight };
            var detail = new DetailBand { Name = name + "Detail", HeightF = RowHeight };
            for (int i = 0; i < count; i++)
            {
                header.Controls.Add(Label(name + "Caption" + i, columns[2 * i], i * width, width, true));
                detail.Controls.Add(Bound(name + "Value" + i, null, dataMember + "." + columns[2 * i + 1], i * width, width));
            }

            var band = new DetailReportBand { Name = name, DataSource = dataSource, DataMember = dataMember, Level = level };
            band.Bands.AddRange(new Band[] { detail, header });
            return band;
        }

        /// <summary>
        /// The hardware table of the asset reports: one row per device (group and name), each followed
        /// by the lists of its hardware.
        /// </summary>
        public static Band[] HardwareTable(object dataSource, string dataMember)
        {
            var devices = Table(dataSource, dataMember, 0, "Group", "Group", "Device", "DeviceName");
            devices.Bands.AddRange(new Band[]
            {
                Table(dataSource, dataMember + ".Processors", 0, "Processor", "Name", "Speed", "Speed", "Vendor", "Vendor"),
                Table(dataSource, dataMember + ".Memory", 1, "RAM size", "RAMSize", "Free RAM", "FreeRAM", "Virtual memory", "VirtualMemorySize", "Free virtual memory", "FreeVirtualMemory"),
                Table(dataSource, dataMember + ".Motherboards", 2, "Motherboard", "Manufacturer", "Serial number", "SerialNumber", "BIOS", "BIOSName", "BIOS version", "Version"),
                Table(dataSource, dataMember + ".LocalDrives", 3, "Partition", "PartitionName", "Total space", "TotalSpace", "Free space", "FreeSpace"),
                Table(dataSource, dataMember + ".StorageDevices", 4, "Storage device", "Name", "Type", "Type", "Interface", "Interface", "Size", "Size"),
                Table(dataSource, dataMember + ".NetworkDevices", 5, "Network device", "Hardware", "Type", "Type", "IP address", "IPAddress", "MAC address", "MACAddress"),
                Table(dataSource, dataMember + ".DisplayAdapters", 6, "Display adapter", "Name", "Vendor", "Vendor"),
                Table(dataSource, dataMember + ".USBDevices", 7, "USB device", "Name", "Vendor", "Vendor"),
                Table(dataSource, dataMember + ".OtherDevices", 8, "Other device", "Name", "Class", "Class", "Vendor", "Vendor")
            });
            return new Band[] { devices };
        }

        private static XRLabel Label(string name, string text, float x, float width, bool bold)
        {
            return new XRLabel
            {
                Name = name,
                Text = text,
                Font = new Font("Arial", 9F, bold ? FontStyle.Bold : FontStyle.Regular),
                LocationFloat = new PointFloat(x, 0F),
                SizeF = new SizeF(width, RowHeight),
                Padding = new PaddingInfo(2, 2, 0, 0, 100F),
                TextAlignment = TextAlignment.MiddleLeft
            };
        }

        private static XRLabel Bound(string name, object dataSource, string member, float x, float width)
        {
            var label = Label(name, null, x, width, false);
            label.DataBindings.Add(new XRBinding("Text", dataSource, member));
            return label;
        }
    }
}

#pragma warning restore 1591
