/*
 * Four classifications with implicit values 0 to 3. Critical is the default.
 */
namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    public enum UpdateClasificationModel
    {
        Critical,
        Important,
        Enhancement,
        MajorUpgrade 
    }
}
