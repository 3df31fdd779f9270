/*
 * Stores a user's chosen language and theme as plain strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.UserSettings
{
    [ExcludeFromCodeCoverage]
    public class ProfileUserSettingsModel
    {
        public string Language { get; set; }
        public string Theme { get; set; }
    }
}
