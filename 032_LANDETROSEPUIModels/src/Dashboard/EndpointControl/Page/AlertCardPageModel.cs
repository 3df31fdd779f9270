/*
 * Holds the localized labels for the access alert card, one for each field the card shows, plus
 * the card header. The header is created at construction with a lock icon class and fixed text, so
 * it is never null, and that text stays until Header is replaced.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl.Page
{
    [ExcludeFromCodeCoverage]
    public class AlertCardPageModel : LocalizableModel
    {
        public CardOverlayHeaderViewModel Header { get; set; } = new CardOverlayHeaderViewModel("fa fa-lock", "Allow Access Attempt");
        public string DeviceName { get; set; }
        public string CardMainHeader { get; set; }
        public string CardMainDescription { get; set; }
        public string General { get; set; }
        public string TimeStamp { get; set; }
        public string UserName { get; set; }
        public string Device { get; set; }
        public string FilePath { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SystemClass { get; set; }
        public string ConnectivityPort { get; set; }
        public string VendorID { get; set; }
        public string ProductID { get; set; }
        public string Serial { get; set; }
        public string RequestAccess { get; set; }
        public string Application { get; set; }
        public string ProcessId { get; set; }
        public string AccessMask { get; set; }
    }
}
