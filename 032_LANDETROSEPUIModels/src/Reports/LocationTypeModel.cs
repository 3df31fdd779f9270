/*
 * Declares ten location values numbered 0 to 9. All is 0 and the default.
 */
namespace LANDETRO.SEP.UI.Models.Reports
{
    public enum LocationTypeModel
    {
        All=0,
        Quarantine,
        Blocked,
        Deleted,
        Unprocessed,
        Restored,
        Active,
        Other,
        Logging,
        Exclusions
    }
}
