using LANDETRO.SEP.UI.Localization;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Activity.Page
{
    /// <summary>
    /// Modle which represent a side menu on Activity monitor.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ActivitySideMenuViewModel : LocalizableModel
    {
        /// <summary>
        /// Display text for Type
        /// </summary>
        public string TypeTitle { get; set; }

        /// <summary>
        /// Display text for All
        /// </summary>
        public string All { get; set; }

        /// <summary>
        /// Display text for Complete
        /// </summary>
        public string Complete { get; set; }

        /// <summary>
        /// Display text for InProgress
        /// </summary>
        public string InProgress { get; set; }

        /// <summary>
        /// Display text for Pending
        /// </summary>
        public string Pending { get; set; }

        /// <summary>
        /// Display text for Dequeued
        /// </summary>
        public string Dequeued { get; set; }

        /// <summary>
        /// Display text for Failed
        /// </summary>
        public string Failed { get; set; }

        /// <summary>
        /// Display text for Recently Added
        /// </summary>
        public string RecentlyAdded { get; set; }

        /// <summary>
        /// Displat text for Older
        /// </summary>
        public string Older { get; set; }

    }
}
