/*
 * Supplies the group side tree with its device count and localizable labels: section headings, the
 * unclassified group's details, and captions for group actions such as scans, adding a child,
 * renaming, deleting and configuring.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupSideTreeModel : LocalizableModel
    {
        public int DevicesCount { get; set; }
        public string SystemGroups { get; set; }

        //Unclassified
        public string UnclassifiedName { get; set; }
        /// <summary>
        /// The unclassified group is described by these separate fields rather than by a
        /// GroupNodeModel.
        /// </summary>
        public string UnclassifiedGuid { get; set; }
        public int UnclassifiedDeviceCount { get; set; }
        public string UnclassifiedDescription { get; set; }

        public string YourGroups { get; set; }

        public string RunPatchScan { get; set; }
        public string RunAntivirusScan { get; set; }
        public string AddChildGroup { get; set; }
        public string RenameGroup { get; set; }
        public string DeleteGroup { get; set; }
        public string ConfigureGroup { get; set; }
    }
}
