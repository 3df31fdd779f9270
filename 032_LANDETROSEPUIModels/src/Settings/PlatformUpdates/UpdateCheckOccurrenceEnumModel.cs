/*
 * Four values numbered 0 to 3. Daily is the default and Never is 3.
 */
namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    public enum UpdateCheckOccurrenceEnumModel
    {
        Daily = 0,
        Weekly, 
        Monthly,
        Never
    }
}
