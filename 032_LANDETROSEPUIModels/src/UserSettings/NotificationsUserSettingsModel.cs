/*
 * Stores the notifications list sort settings. The constructor starts with an empty predicate and
 * ascending order, so neither is null by default.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.UserSettings
{
    [ExcludeFromCodeCoverage]
    public class NotificationsUserSettingsModel
    {
        public NotificationsUserSettingsModel()
        {
            Predicate = "";
            SortAscending = true;
        }
        public string Predicate { get; set; }
        public bool? SortAscending { get; set; }
    }
}
