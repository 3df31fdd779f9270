/*
 * Connectivity ports numbered implicitly in declaration order, from USB = 0 to Internal = 7.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Device connectivity ports.
    /// </summary>
    public enum ConnectivityPortModel
    {
        USB,
        Firewire,
        PCMCIA,
        Bluetooth,
        SerialAndParallel,
        Infrared,
        SecureDigital,
        Internal
    }
}
