/*
 * Reports whether a manual major upgrade is available, with a folder path and an info text.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Settings.PlatformUpdates
{
    public class ManualMajorUpgradeModel
    {
        public bool IsUpgradeAvailable { get; set; }
        public string FolderPath { get; set; }
        public string Info { get; set; }
    }

}
