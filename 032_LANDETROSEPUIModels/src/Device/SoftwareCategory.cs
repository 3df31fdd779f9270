/*
 * Software categories numbered implicitly from AntiPhishing = 0; Other is last at 16, so
 * categories inserted before it change its value.
 */
namespace LANDETRO.SEP.UI.Models.Device
{
    public enum SoftwareCategory
    {
        AntiPhishing,
        AntiSpyware,
        AntiVirus,
        BackupClient,
        DataLossPrevention,
        DeviceAccessControl,
        DiskEncryption,
        Firewall,
        HealthAgent,
        InstantMessanger,
        P2P,
        PatchManagement,
        UrlFiltering,
        VirtualMachine,
        VpnClient,
        WebBrowser,
        Other
    }
}
