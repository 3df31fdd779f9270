/*
 * Exception list modes with explicit values: 0 to 3 name a global or custom whitelist or
 * blacklist, and 4 to 7 choose which exceptions apply.
 */
namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Exclusion lists.
    /// </summary>
    public enum ExceptionListMode
    {
        GlobalWhitelistedExceptions = 0,
        CustomWhitelistedExceptions = 1,
        GlobalBlacklistedExceptions = 2,
        CustomBlacklistedExceptions = 3,
        UseNoExceptions = 4,
        UseCustomExceptions = 5,
        UseGlobalExceptions = 6,
        UseGlobalAndCustomExceptions = 7
    }
}
