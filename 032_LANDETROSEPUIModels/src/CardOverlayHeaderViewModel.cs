/*
 * Supplies the header of a card overlay: an icon class, a title and localized action labels. Each
 * label is paired with a flag that decides whether its action is shown, and by default only Close
 * is shown.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models
{
    /// <summary>
    /// Displays header info about current view overlay
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CardOverlayHeaderViewModel : LocalizableModel
    {
        /// <summary>
        /// The base constructor runs first and fills every settable string, including IconClass and
        /// Title, from keys such as CardOverlayHeaderViewModel_Title. The assignments here then
        /// replace those two with the arguments.
        /// </summary>
        public CardOverlayHeaderViewModel(string iconClass, string title)
        {
            this.IconClass = iconClass;
            this.Title = title;

            this.ShowCloseAction = true;

            this.ShowPrintAction = ShowShareAction = ShowMoreAction = ShowDownloadAction = false;
        }

        #region [localized]
        public string Back { get; set; }
        public string IconClass { get; set; }
        public string Title { get; set; }

        public string Print { get; set; }
        public bool ShowPrintAction { get; set; }
        public string Download { get; set; }
        public bool ShowDownloadAction { get; set; }
        public string Share { get; set; }
        public bool ShowShareAction { get; set; }
        public string More { get; set; }
        public bool ShowMoreAction { get; set; }
        public string Close { get; set; }
        public bool ShowCloseAction { get; set; }

        #endregion
    }
}
