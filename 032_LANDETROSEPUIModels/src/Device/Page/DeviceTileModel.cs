/*
 * Holds the localized labels for a device tile: the message, reboot, remove, move and manage
 * buttons, load more, the patch management and enabled texts, and add device.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device.Page
{
    [ExcludeFromCodeCoverage]
    public class DeviceTileModel : LocalizableModel
    {
        public string BtnMessage { get; set; }
        public string BtnReboot { get; set; }
        public string BtnRemove { get; set; }
        public string BtnMove { get; set; }
        public string BtnManage { get; set; }
        public string LoadMore { get; set; }
        public string PatchManagement { get; set; }
        public string Enabled { get; set; }
        public string AddDevice { get; set; }
    }
}
