/*
 * Holds a group's general antivirus settings as plain settable flags, plus an hour count for
 * automatic updates, with no logic or validation.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class AVGeneralSettingsModel
    {
        public bool AVEnabled { get; set; }
        public bool InheritSettings { get; set; }


        public bool ShowTaskbarIcon { get; set; }
        public bool AllowUserManualScans { get; set; }
        public bool AllowUserCtrlManualScans { get; set; }
        public bool AllowUserScanFilesFolders { get; set; }

        public bool AutoUpdate { get; set; }
        /// <summary>
        /// No range is checked, so zero or negative hours are kept as set.
        /// </summary>
        public int AutoUpdateHrs { get; set; }
    }
}
