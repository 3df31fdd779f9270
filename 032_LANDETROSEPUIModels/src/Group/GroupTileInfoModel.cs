/*
 * Describes a group tile: its identifier, name, and its services with their enabled state.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupTileInfoModel
    {
        public string Guid { get; set; }
        public string Name { get; set; }

        public GroupServiceModel[] Services { get; set; }
    }
}
