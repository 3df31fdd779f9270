/*
 * Describes a policy's active protection: its occurrence, its scan mode, and whether removable,
 * hard and network drives are protected.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    [ExcludeFromCodeCoverage]
    public class ActiveProtectionModel : BaseReturnModel
    {
        /// <summary>
        /// A free-form string, unlike the occurrence enum used by schedules.
        /// </summary>
        public string Occurance { get; set; }

        public ActiveProtectionScanModeEnumModel ActiveProtectionScanMode { get; set; }
        public bool ProtectRemovableDrives { get; set; }
        public bool ProtectHardDrives { get; set; }
        public bool ProtectNetworkDrives { get; set; }
    }
}
