/*
 * Localised labels for a service page with a global list of excluded files and folders, plus the
 * shared headings held in CommonAttributes.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Services.Page
{
    [ExcludeFromCodeCoverage]
    public class AVServicePageModel : LocalizableModel
    {
        /// <summary>
        /// Created by the initializer, so the shared labels can be set without a null check.
        /// </summary>
        public CommonServicePageModel CommonAttributes = new CommonServicePageModel();
        public string GeneralSettingsDesc { get; set; }
        public string PolicyActiveGroupsDesc { get; set; }
        public string PolicyLicensingDesc { get; set; }
        public string PolicyGlobalExclusionHead { get; set; }
        public string PolicyGlobalExclusionDesc { get; set; }
        public string Enable { get; set; }
        /// <summary>
        /// Holds a format pattern rather than finished text.
        /// </summary>
        public string EULALinkFormat { get; set; }
        /// <summary>
        /// Labels for adding, editing and deleting an exclusion entry, its path and comment fields,
        /// and the empty-list message.
        /// </summary>
        public string AddFileFolder { get; set; }
        public string FileOrFolder { get; set; }
        public string Edit { get; set; }
        public string Delete { get; set; }
        public string FileOrFolderPath { get; set; }
        public string Comment { get; set; }
        public string CommentDescription { get; set; }
        public string EditExclusion { get; set; }
        public string NoExclusionList { get; set; }
    }
}
