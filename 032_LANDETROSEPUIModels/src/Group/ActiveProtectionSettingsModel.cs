/*
 * Pairs a group's active protection on/off flag with what that protection covers.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class ActiveProtectionSettingsModel
    {
        public bool Enabled { get; set; }
        public ActiveProtectionOn ProtectionOn { get; set; }
    }
}
