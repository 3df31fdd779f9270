/*
 * Ten service license states numbered 0 to 9. Valid is 0, so a default-initialized value reads as
 * Valid.
 */
namespace LANDETRO.SEP.UI.Models.Settings.Licensing
{
    public enum LicServiceStatusModel
    {
        Valid = 0,
        Expired,
        Trial,
        Invalid,
        GracePeriod,
        NotPurchased,
        Overused,
        RecoverExpired,
        ServiceDisabled,
        NeverActivatedTrial
    }
}
