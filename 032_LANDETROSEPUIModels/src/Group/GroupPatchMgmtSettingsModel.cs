/*
 * Holds whether patch management is on for a group and whether it inherits its settings.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupPatchMgmtSettingsModel
    {
        public bool PatchMgmtEnabled { get; set; }
        public bool InheritSettings { get; set; }
    }
}
