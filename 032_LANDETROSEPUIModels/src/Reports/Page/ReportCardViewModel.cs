/*
 * Localised label strings for a single report card page, covering its actions and its mailing,
 * sharing and schedule dialogs, together with the name of a partial view and the model to render
 * in it.
 */
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports.Page
{
    [ExcludeFromCodeCoverage]
    public class ReportCardViewModel : LocalizableModel
    {
        public string Back { get; set; }
        public string Loading { get; set; }
        public string GeneratedOn { get; set; }
        public string SharedWith { get; set; }
        public string AddToFavourites { get; set; }
        public string EnterDescription { get; set; }
        public string Download { get; set; }
        public string Delete { get; set; }
        public string Close { get; set; }
        public string SaveReport { get; set; }
        public string ReportMailing { get; set; }
        public string ReportMailingDescription { get; set; }
        public string SendNotificationWhenGenerated { get; set; }
        public string AttachCopy { get; set; }
        public string ForwardTo { get; set; }
        public string AddRecipientsCommaSeperated { get; set; }
        /// <summary>
        /// Mailing labels end here; the sharing dialog labels follow.
        /// </summary>
        public string InvalidRecipients { get; set; }

        public string ReportSharing { get; set; }
        public string ReportSharingDescription { get; set; }
        public string ShareLink { get; set; }
        public string LinkToReport { get; set; }
        public string AccessibleBy { get; set; }

        public string ReportSchedule { get; set; }
        public string ReportScheduleDescription { get; set; }
        public string Once { get; set; }
        public string Daily { get; set; }
        public string Weekly { get; set; }
        public string Monthly { get; set; }
        public string Occurance { get; set; }
        public string Day { get; set; }
        /// <summary>
        /// Short weekday labels for the weekly schedule day choices.
        /// </summary>
        public string Sun { get; set; }
        public string Mon { get; set; }
        public string Tue { get; set; }
        public string Wed { get; set; }
        public string Thu { get; set; }
        public string Fri { get; set; }
        public string Sat { get; set; }
        /// <summary>
        /// First, Last and OfTheMonth label the day position of a monthly schedule.
        /// </summary>
        public string First { get; set; }
        public string OfTheMonth { get; set; }
        public string Last { get; set; }
        public string Time { get; set; }
        public string RunOn { get; set; }
        public string At { get; set; }

        /// <summary>
        /// A public field rather than a property; it starts as an empty string rather than null.
        /// </summary>
        public string PartialViewToLoad = "";
        /// <summary>
        /// Typed as object, so a consumer must cast it to the model its partial view expects; it
        /// stays null until set.
        /// </summary>
        public object ModelOfPageToLoad;
    }
}
