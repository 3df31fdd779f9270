/*
 * Device service statuses; Enabled is set to 0 and the rest follow by one, so NotLicensed is 11.
 */
namespace LANDETRO.SEP.UI.Models.Device
{
    /// <summary>
    /// Device service status.
    /// </summary>
    public enum ServiceStatusTypeModel
    {
        Enabled = 0,
        Disabled,
        LicenseFailed,
        InstallFailed,
        Installing,
        Failed,
        Normal,
        NotInstalled,
        Ok,
        Alert,
        Unknown,
        NotLicensed
    }
}
