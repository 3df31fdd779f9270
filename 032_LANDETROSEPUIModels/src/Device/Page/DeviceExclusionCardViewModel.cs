/*
 * Holds the localized labels for the device exclusion list card: navigation, the file or folder
 * and comment columns, and the add, edit, delete and remove-selected actions.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DeviceExclusionCardViewModel : LocalizableModel
    {
        public string Back { get; set; }
        public string ExclusionList { get; set; }
        public string Close { get; set; }
        public string ActionsDot { get; set; }
        public string RemoveSelected { get; set; }
        public string FileFolder { get; set; }
        public string Comment { get; set; }
        public string Actions { get; set; }
        public string Ok { get; set; }
        public string AddFileFolder { get; set; }
        public string Delete { get; set; }
        public string Edit { get; set; }
    }
}
