/*
 * Declares an empty class with no members; in this namespace it is distinct from the Page class of
 * the same name.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardNotificationsTabModel
    {
    }
}
