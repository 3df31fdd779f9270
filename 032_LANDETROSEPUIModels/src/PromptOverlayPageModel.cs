/*
 * Supplies the text for the prompt overlays: buttons, delay wording, placeholders, file and
 * template selectors, and the add-device instructions. Every member is a settable string, so
 * LocalizableModel fills each one at construction from PromptOverlayPageModel_ plus the property
 * name. Callers only read the values.
 */
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Models.Device;

namespace LANDETRO.SEP.UI.Models
{
    [ExcludeFromCodeCoverage]
    public class PromptOverlayPageModel : LocalizableModel
    {
        //reboot
        //shutdown
        //delete group
        //create group
        //add device
        //send comment & send message

        public string Ok { get; set; }
        public string Cancel { get; set; }

        public string RebootDeviceIn { get; set; }
        public string ShutdownDeviceIn { get; set; }
        public string Minutes { get; set; }
        public string Minute { get; set; }

        /// <summary>
        /// GroupNameExists is message text only; this model performs no check for duplicate group
        /// names.
        /// </summary>
        public string GroupNameExists { get; set; }
        public string FileOrFolder { get; set; }
        public string FileOrFolderPlaceholder { get; set; }
        public string SelectFileTypeTitle { get; set; }
        public string SelectContentTemplate { get; set; }
        public string Comment { get; set; }
        public string CommentPlaceholder { get; set; }
        public string YourMessagePlaceholder { get; set; }
        public string NewGroupNamePlaceholder { get; set; }

        public string AddDevicePara1 { get; set; }
        public string AddDevicePara2 { get; set; }
        public string Controller { get; set; }
        public string ManualInstallation { get; set; }
        public string RunCommand { get; set; }
        public string Command { get; set; }
        public string ZipPackage { get; set; }
    }
}
