/*
 * Describes one directory entry by Guid, display name, entry type and SID; it is plain data and is
 * not localized.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.RolesPermissions
{
    [ExcludeFromCodeCoverage]
    public class DirectoryEntryModel
    {
        public string Guid { get; set; }
        public string DisplayName { get; set; }
        public DirectoryEntryType EntryType { get; set; }
        public string SID { get; set; }
    }
}
