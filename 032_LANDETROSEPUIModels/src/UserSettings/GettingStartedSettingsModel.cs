/*
 * Tracks getting-started progress. The first four flags are nullable, so a stored setting can lack
 * them, while the last four are plain bools that default to false.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.UserSettings
{
    [ExcludeFromCodeCoverage]
    public class GettingStartedSettingsModel
    {
        public bool? WatchedVideo { get; set; }
        public bool? ViewedManagedDevices { get; set; }
        public bool? ConfiguredHomePage { get; set; }
        public bool? ShowOnStartup { get; set; }

        public bool SignedToLANDETRO { get; set; }
        public bool EnteredDomainCredentials { get; set; }
        public bool ServiceSelected { get; set; }
        public bool ShowCard { get; set; }
    }
}
