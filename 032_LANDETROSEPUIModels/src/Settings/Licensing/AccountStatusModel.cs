/*
 * Four account states numbered 0 to 3. AuthenticationRequired is 0 and the default.
 */
namespace LANDETRO.SEP.UI.Models.Settings.Licensing
{
    public enum AccountStatusModel
    {
        AuthenticationRequired = 0,
        LicenseInfoCollectionFailed,
        Authenticated,
        AuthenticationFailed
    }
}
