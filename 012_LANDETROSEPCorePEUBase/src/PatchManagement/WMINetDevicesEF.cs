namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    /// <summary>
    /// A network adapter of the scanned host with the kind of transport it was listed under
    /// (1 wired, 2 virtual, 3 software enumerated, 4 wireless).
    /// </summary>
    public class WMINetDevicesEF : DataScanHostTransportsDevice
    {
        public int DeviceType { get; set; }

        public WMINetDevicesEF(DataScanHostTransportsDevice device)
        {
            CardName = device.CardName;
            MACAddress = device.MACAddress;
            IPAddresses = device.IPAddresses;
            HostName = device.HostName;
            Domain = device.Domain;
            DHCPEnabled = device.DHCPEnabled;
            DHCPServer = device.DHCPServer;
            DNSServers = device.DNSServers;
            Gateways = device.Gateways;
            WEP = device.WEP;
            SSID = device.SSID;
            Status = device.Status;
            Name = device.Name;
            IP6 = device.IP6;
            BCast = device.BCast;
            NMask = device.NMask;
            Vendor = device.Vendor;
            descr = device.descr;
            SerialNumber = device.SerialNumber;
        }
    }
}
