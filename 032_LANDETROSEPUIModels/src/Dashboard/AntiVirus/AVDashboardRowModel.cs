/*
 * Extends the threat device row with a name and a group GUID for the antivirus dashboard table.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class AVDashboardRowModel : ThreatCardDeviceRowModel
    {
        public string Name { get; set; }
        public string GroupGuid { get; set; }
    }
}
