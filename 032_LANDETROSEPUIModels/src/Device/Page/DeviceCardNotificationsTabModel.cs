/*
 * Holds the string properties for the NotificationsTab of DeviceCardPageModel: search and filters,
 * table headings, severity and read-state choices, period and the three area choices. Each reads
 * null until set.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardNotificationsTabModel : LocalizableModel
    {
        public string Search { get; set; }
        public string Filter { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public string All { get; set; }
        public string Notification { get; set; }
        public string Description { get; set; }
        public string Source { get; set; }
        public string Date { get; set; }
        public string NoNewNotification { get; set; }
        public string Critical { get; set; }
        public string Warning { get; set; }
        public string Information { get; set; }
        /// <summary>
        /// MarkAsDOT is a separate value from Read and Unread, which are the two read-state
        /// choices.
        /// </summary>
        public string MarkAsDOT { get; set; }
        public string Read { get; set; }
        public string Unread { get; set; }
        public string Filters { get; set; }
        public string ClearFilters { get; set; }
        public string Period { get; set; }
        /// <summary>
        /// PatchManagement here is separate from DeviceCardPageModel.PatchManagement, and Antivirus
        /// differs in case from its AntiVirus.
        /// </summary>
        public string Platform { get; set; }
        public string PatchManagement { get; set; }
        public string Antivirus { get; set; }
    }
}
