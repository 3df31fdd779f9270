/*
 * Holds the localized labels for the patch card: the general details, the patch identifiers, and
 * the devices table with its status filters.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.PatchManagement.Page
{
    [ExcludeFromCodeCoverage]
    public class PatchCardPageModel : LocalizableModel
    {
        /// <summary>
        /// Sets Header to a puzzle-piece icon class with loading text, so the card has a header
        /// before any patch data arrives. That text is a fixed English literal and is not taken
        /// from the localized properties.
        /// </summary>
        public PatchCardPageModel()
        {
            Header = new CardOverlayHeaderViewModel("fa fa-puzzle-piece", "Loading patch information...");
        }

        public CardOverlayHeaderViewModel Header;

        /// <summary>
        /// Labels for the general section; the next group labels the patch identifiers, and the
        /// group after that labels the devices table and its filters.
        /// </summary>
        public string Back { get; set; }
        public string Vendor { get; set; }
        public string Application { get; set; }
        public string DateIssued { get; set; }
        public string Severity { get; set; }
        public string General { get; set; }
        public string Devices { get; set; }

        public string Title { get; set; }
        public string BulletinID { get; set; }
        public string QNumber { get; set; }
        public string LocationURL { get; set; }
        public string Description { get; set; }
        public string AffectedSoftware { get; set; }

        public string Search { get; set; }
        public string Filter { get; set; }
        public string DeviceName { get; set; }
        public string IPAddress { get; set; }
        public string Manufacturer { get; set; }
        public string OperatingSystem { get; set; }
        public string PatchStatus { get; set; }
        public string All { get; set; }
        public string New { get; set; }
        public string Approved { get; set; }
        public string Ignored { get; set; }
        public string Missing { get; set; }
        public string Installed { get; set; }
        public string Failed { get; set; }
        public string NonSecurityUpdate { get; set; }
        public string ClearFilters { get; set; }
    }
}
