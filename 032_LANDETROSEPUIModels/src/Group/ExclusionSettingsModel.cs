/*
 * Describes a group's scan exclusions as an array of typed, named entries, plus whether they apply
 * to every device or only to a device list held as one string.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class ExclusionSettingsModel
    {
        public ExclusionModel[] Exclusions { get; set; }
        public bool ActiveOnAllDevices { get; set; }
        public string ActiveOnDeviceList { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class ExclusionModel
    {
        public ExclusionType Type { get; set; }
        public string ExclusionName { get; set; }
    }
}
