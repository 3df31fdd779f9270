/*
 * Labels for the service overview tab header: its title and the managed device and group captions.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Services.Page
{
    [ExcludeFromCodeCoverage]
    public class ManageSvcOverviewTabPageModel : LocalizableModel
    {
        public string Overview { get; set; }
        public string DevicesManaged { get; set; }
        public string GroupsManaged { get; set; }
    }
}
