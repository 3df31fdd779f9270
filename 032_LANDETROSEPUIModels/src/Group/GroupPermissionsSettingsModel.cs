/*
 * A class with no members; GroupSettingsModel holds one as its permissions tab.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupPermissionsSettingsModel
    {
    }
}
