/*
 * Describes one group: its identifier, name, description, path and settings ID, with one
 * inherit-settings flag each for PM, AV and EC.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupModel
    {
        /// <summary>
        /// A string rather than System.Guid, so any format is accepted.
        /// </summary>
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int SettingsID { get; set; }
        public string GroupPath { get; set; }
        public bool PMInheritingSettings { get; set; }
        public bool AVInheritingSettings { get; set; }
        public bool ECInheritingSettings { get; set; }
    }
}
