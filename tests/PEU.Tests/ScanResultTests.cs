/*
 * Reads a sample agent scan with XmlSerializer into the generated Data types and checks both the
 * raw fields and the ConvertToPatchesInfo and ConvertToAssetTrackingInfo conversions. Each test
 * makes its own variant of ScanXml with string Replace, inserting elements before a known tag or
 * appending them before the closing Tables tag. The asset-tracking tests also append one empty
 * table for each software kind, plus empty computer-system, application, adapter, hardware and
 * storage elements, alongside the case under test. One test switches the thread culture to show
 * that the scan's dates are read the same way under any culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using LANDETRO.SEP.Core.PEU.Base.PatchManagement;
using LANDETRO.SEP.Core.PEU.Utility;
using LANDETRO.SEP.Store.Base.Data;
using Xunit;

namespace PEU.Tests
{
    /// <summary>
    /// The patch scan result an agent sends back, read as the patch-scan job reads it.
    /// </summary>
    public class ScanResultTests
    {
        /// <summary>
        /// A single host with one card for each of three transport kinds, two installed hotfixes,
        /// one drive, one processor and a one-record Software table.
        /// </summary>
        private const string ScanXml = @"<Data>
  <ProductVersion>12.0</ProductVersion>
  <Scan>
    <hosts>
      <host visible='1'>
        <hostname>PC1</hostname>
        <ip>127.0.0.1</ip>
        <StartTime>03/04/2026 09:15:00 AM</StartTime>
        <transports>
          <device_phisical_wired><CardName>eth0</CardName><MACAddress>00:11</MACAddress></device_phisical_wired>
          <device_phisical_wireless><CardName>wlan0</CardName><SSID>office</SSID></device_phisical_wireless>
          <device_virtual><CardName>veth</CardName></device_virtual>
        </transports>
        <hotfixes>
          <product><hotfix><title>KB1</title><filedigest>abc</filedigest></hotfix><hotfix><title>KB2</title></hotfix></product>
        </hotfixes>
        <drives><drive name='C:' fs_type='NTFS' total_space='100' free_space='40' /></drives>
        <processors><processor vendor='Acme' model='X1' speed='2400' /></processors>
        <Tables>
          <Table Name='Software'><Record><Field Name='Name'>Editor</Field><Field Name='Version'>1.2</Field></Record></Table>
        </Tables>
      </host>
    </hosts>
  </Scan>
</Data>";

        [Fact]
        public void ScanResultYieldsTheHostsAdaptersPatchesAndInventory()
        {
            var data = (Data)new XmlSerializer(typeof(Data)).Deserialize(new StringReader(ScanXml));
            // Scan and hosts are collections; Single also asserts that exactly one of each was
            // read.
            DataScanHost host = data.Scan.Single().hosts.Single();

            Assert.Equal("PC1", host.hostname);
            // The test expects StartTime's first number to be read as the month and the second as
            // the day.
            Assert.Equal(new DateTime(2026, 3, 4, 9, 15, 0), host.StartTimeParsed);

            // Adapters keep the kind of transport they were listed under.
            Assert.Equal(3, host.AllWMINetDevices.Count);
            Assert.Equal(1, host.AllWMINetDevices.Single(d => d.CardName == "eth0").DeviceType);
            Assert.Equal("00:11", host.AllWMINetDevices.Single(d => d.CardName == "eth0").MACAddress);
            Assert.Equal(4, host.AllWMINetDevices.Single(d => d.CardName == "wlan0").DeviceType);
            // The SSID exists only on the wireless element and comes through on that card.
            Assert.Equal("office", host.AllWMINetDevices.Single(d => d.CardName == "wlan0").SSID);
            Assert.Equal(2, host.AllWMINetDevices.Single(d => d.CardName == "veth").DeviceType);

            Assert.Equal(new[] { "KB1", "KB2" }, host.hotfixes.Single().hotfix.Select(h => h.title));
            // Only KB1 carries a file digest; KB2 has none.
            Assert.Equal("abc", host.hotfixes.Single().hotfix[0].filedigest);

            DataScanHostDrivesDrive drive = host.drives.Single();
            Assert.Equal("NTFS", drive.fs_type);
            // Drive and processor attributes are kept as strings, not parsed into numbers.
            Assert.Equal("40", drive.free_space);
            Assert.Equal("2400", host.processors.Single().speed);

            DataScanHostTablesTable table = host.Tables.Single();
            Assert.Equal("Software", table.Name);
            // Each field keeps its Name attribute and its text content, in document order.
            Assert.Equal(new[] { "Name:Editor", "Version:1.2" }, table.Record.Single().Field.Select(f => f.Name + ":" + f.Field));
        }

        /// <summary>
        /// A missing hotfix that the scan lists without a date is converted with the host's other
        /// patches.
        /// </summary>
        [Fact]
        public void PatchesInfoKeepsAMissingHotfixWithoutADate()
        {
            // Inserts an alerts block listing a missing hotfix that has no date, ahead of the
            // installed ones.
            string xml = ScanXml.Replace("<hotfixes>", "<alerts><missing_hotfixes><product><hotfix><title>KB3</title></hotfix></product></missing_hotfixes></alerts><hotfixes>");
            var data = (Data)new XmlSerializer(typeof(Data)).Deserialize(new StringReader(xml));

            var patches = data.Scan.Single().hosts.Single().ConvertToPatchesInfo("12.0");

            LANDETRO.SEP.Store.Base.PatchInfo missing = patches.Single(p => p.Title == "KB3");
            // The missing date comes out as DateTime.MinValue, not as an error.
            Assert.Equal(DateTime.MinValue, missing.Date);
            // Three patches in all: the installed KB1 and KB2 plus the missing KB3.
            Assert.Equal(3, patches.Count);
        }

        /// <summary>
        /// The host's asset tracking record, as the audit job stores it: each kind of network card in
        /// its own list.
        /// </summary>
        [Fact]
        public void AssetTrackingKeepsEachKindOfNetworkCardInItsOwnList()
        {
            // an audit lists every software table, most of them empty here
            string tables = string.Concat(("SoftwareDetail SoftwareUpdate AntiPhishingSoftware AntispywareSoftware AntivirusSoftware BackupClientSoftware "
                + "DataLossPreventionSoftware DeviceAccessControlSoftware DiskEncryptionSoftware FirewallSoftware HealthAgentSoftware InstantMessengerSoftware "
                + "P2pSoftware PatchManagementSoftware UrlFilteringSoftware VirtualMachineSoftware VpnClientSoftware WebBrowserSoftware").Split(' ').Select(t => "<Table Name='" + t + "' />"));
            // Adds a fourth transport kind, a software-enumerated card, so that each of the four
            // kinds can be checked against its own list.
            string xml = ScanXml.Replace("<device_virtual>", "<device_software_enumerated><CardName>tap0</CardName></device_software_enumerated><device_virtual>")
                .Replace("</Tables>", tables + "</Tables><ComputerSystem><FormFactor>0</FormFactor></ComputerSystem><apps_installed /><DisplayAdapters /><HardwareDevices /><StorageDevices />");
            var data = (Data)new XmlSerializer(typeof(Data)).Deserialize(new StringReader(xml));

            AssetTrackingHardware hardware = data.Scan.Single().hosts.Single().ConvertToAssetTrackingInfo("12.0").Hardware;

            // Each card lands only in the list for its own kind.
            Assert.Equal("eth0", hardware.WiredPhysicalDevices.Single().CardName);
            Assert.Equal("wlan0", hardware.WirelessPhysicalDevices.Single().CardName);
            Assert.Equal("veth", hardware.VirtualDevices.Single().CardName);
            Assert.Equal("tap0", hardware.EnumeratedSoftwareDevices.Single().CardName);
        }

        /// <summary>
        /// A software update that the audit lists without its definitions' time is kept with the rest
        /// of the host's software.
        /// </summary>
        [Fact]
        public void AssetTrackingKeepsASoftwareUpdateWithoutItsDefinitionTime()
        {
            // SoftwareUpdate is left out of this list because the test supplies its own
            // SoftwareUpdate table with a record.
            string tables = string.Concat(("SoftwareDetail AntiPhishingSoftware AntispywareSoftware AntivirusSoftware BackupClientSoftware "
                + "DataLossPreventionSoftware DeviceAccessControlSoftware DiskEncryptionSoftware FirewallSoftware HealthAgentSoftware InstantMessengerSoftware "
                + "P2pSoftware PatchManagementSoftware UrlFilteringSoftware VirtualMachineSoftware VpnClientSoftware WebBrowserSoftware").Split(' ').Select(t => "<Table Name='" + t + "' />"));
            // The Software record gains SoftwareID 7, and the update record refers to the same id
            // with a definition version but no definition time.
            string xml = ScanXml.Replace("<Field Name='Name'>Editor</Field>", "<Field Name='SoftwareID'>7</Field><Field Name='Name'>Editor</Field>")
                .Replace("</Tables>", "<Table Name='SoftwareUpdate'><Record><Field Name='SoftwareID'>7</Field><Field Name='DefinitionVersion'>1.0.5</Field></Record></Table>"
                    + tables + "</Tables><ComputerSystem><FormFactor>0</FormFactor></ComputerSystem><apps_installed /><DisplayAdapters /><HardwareDevices /><StorageDevices />");
            var data = (Data)new XmlSerializer(typeof(Data)).Deserialize(new StringReader(xml));

            AssetTrackingSpecificSoftware software = data.Scan.Single().hosts.Single().ConvertToAssetTrackingInfo("12.0").Software.SpecificSoftware;

            AssetTrackingSoftwareUpdate update = software.SoftwareUpdate.Single();
            Assert.Equal("1.0.5", update.DefinitionVersion);
            // The update is joined to its software through the shared SoftwareID, which gives the
            // Editor record.
            Assert.Equal("Editor", update.Software.Name);
        }

        /// <summary>
        /// An installed application the scan flags as unauthorized is stored as not authorized, and
        /// one it does not flag as authorized.
        /// </summary>
        [Fact]
        public void AssetTrackingStoresAnApplicationFlaggedUnauthorizedAsNotAuthorized()
        {
            string tables = string.Concat(("SoftwareDetail SoftwareUpdate AntiPhishingSoftware AntispywareSoftware AntivirusSoftware BackupClientSoftware "
                + "DataLossPreventionSoftware DeviceAccessControlSoftware DiskEncryptionSoftware FirewallSoftware HealthAgentSoftware InstantMessengerSoftware "
                + "P2pSoftware PatchManagementSoftware UrlFilteringSoftware VirtualMachineSoftware VpnClientSoftware WebBrowserSoftware").Split(' ').Select(t => "<Table Name='" + t + "' />"));
            // One application is flagged with unauthorized set to 1 and the other with 0.
            string xml = ScanXml.Replace("</Tables>", tables + "</Tables><ComputerSystem><FormFactor>0</FormFactor></ComputerSystem>"
                + "<apps_installed><app name='Game' unauthorized='1' /><app name='Editor' unauthorized='0' /></apps_installed><DisplayAdapters /><HardwareDevices /><StorageDevices />");
            var data = (Data)new XmlSerializer(typeof(Data)).Deserialize(new StringReader(xml));

            var applications = data.Scan.Single().hosts.Single().ConvertToAssetTrackingInfo("12.0").Software.GenericSoftware;

            Assert.Equal(AssetTrackingBool.False, applications.Single(a => a.Name == "Game").IsAuthorized);
            // An application not flagged as unauthorized is stored as authorized.
            Assert.Equal(AssetTrackingBool.True, applications.Single(a => a.Name == "Editor").IsAuthorized);
        }

        /// <summary>
        /// The scan's dates are read in their own fixed formats whatever the server's culture.
        /// </summary>
        [Fact]
        public void AssetTrackingReadsTheScanDatesUnderAnotherCulture()
        {
            string tables = string.Concat(("SoftwareDetail SoftwareUpdate AntiPhishingSoftware AntispywareSoftware AntivirusSoftware BackupClientSoftware "
                + "DataLossPreventionSoftware DeviceAccessControlSoftware DiskEncryptionSoftware FirewallSoftware HealthAgentSoftware InstantMessengerSoftware "
                + "P2pSoftware PatchManagementSoftware UrlFilteringSoftware VirtualMachineSoftware VpnClientSoftware WebBrowserSoftware").Split(' ').Select(t => "<Table Name='" + t + "' />"));
            // The expiration date uses year/month/day with a 24-hour clock, and the install date
            // uses month/day/year with AM, so the two fields have different fixed formats.
            string xml = ScanXml.Replace("<Field Name='Name'>Editor</Field>", "<Field Name='ExpirationDate'>2027/3/4 17:15:00</Field><Field Name='Name'>Editor</Field>")
                .Replace("</Tables>", tables + "</Tables><ComputerSystem><FormFactor>0</FormFactor></ComputerSystem>"
                + "<apps_installed><app name='Editor' InstallDate='3/4/2026 09:15:00 AM' /></apps_installed><DisplayAdapters /><HardwareDevices /><StorageDevices />");
            DataScanHost host = ((Data)new XmlSerializer(typeof(Data)).Deserialize(new StringReader(xml))).Scan.Single().hosts.Single();

            CultureInfo culture = CultureInfo.CurrentCulture;
            // German culture puts the day before the month and uses other separators, so reading
            // these dates with culture-dependent parsing would give other values or fail.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            AssetTrackingSoftware software;
            DateTime scanDate;
            try
            {
                // StartTimeParsed is read inside the switched culture as well, not only the
                // conversion.
                scanDate = host.StartTimeParsed;
                software = host.ConvertToAssetTrackingInfo("12.0").Software;
            }
            finally
            {
                // Restored in finally so that later tests on the same thread keep the original
                // culture even if the conversion throws.
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal(new DateTime(2026, 3, 4, 9, 15, 0), scanDate);
            Assert.Equal(new DateTime(2027, 3, 4, 17, 15, 0), software.SpecificSoftware.Software.Single().ExpirationDate);
            Assert.Equal(new DateTime(2026, 3, 4, 9, 15, 0), software.GenericSoftware.Single().InstallDate);
        }
    }
}
