/*
 * Translates scheduling and notification enums between the configuration-service policy types and
 * the UI model types, with one Convert overload per direction for each enum pair and list
 * overloads for days of the week. Each scalar overload is a switch or conditional with a fallback
 * value instead of an exception. An unmatched input never fails; it becomes the fallback, which is
 * Last, Sunday, Never, ApproveAndTest or Weekly depending on the pair. Overload resolution picks
 * the direction from the argument type, and the list overloads apply the matching element
 * conversion item by item.
 */
using System;
using System.Collections.Generic;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.UI.Models.Group.Policies;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Holds only static members with no state or caching, so the conversions can be called in any
    /// order and from any caller.
    /// </summary>
    public class ScheduleHelper
    {
        /// <summary>
        /// Only First maps to First; every other DayOfMonth value becomes Last.
        /// </summary>
        public static DayOfMonthEnumModel Convert(DayOfMonth csEnum)
        {
            return csEnum == DayOfMonth.First ? DayOfMonthEnumModel.First : DayOfMonthEnumModel.Last;
        }

        /// <summary>
        /// The reverse mapping follows the same rule: only First stays First, and anything else
        /// yields Last.
        /// </summary>
        public static DayOfMonth Convert(DayOfMonthEnumModel modelEnum)
        {
            return modelEnum == DayOfMonthEnumModel.First ? DayOfMonth.First : DayOfMonth.Last;
        }

        /// <summary>
        /// Returns a new list with one converted element per input element, in the same order and
        /// with duplicates kept. A null input gives an empty list rather than null, so callers can
        /// iterate the result without a check. The lambda resolves to the scalar DayOfWeek overload
        /// below.
        /// </summary>
        public static List<DayOfWeekEnumModel> Convert(List<DayOfWeek> csEnum)
        {
            var lst = new List<DayOfWeekEnumModel>();
            if (csEnum != null)
                csEnum.ForEach(cs => lst.Add(Convert(cs)));

            return lst;
        }

        /// <summary>
        /// Mirrors the list overload above using the model-to-policy day conversion. A null input
        /// also yields an empty list, never null.
        /// </summary>
        public static List<DayOfWeek> Convert(List<DayOfWeekEnumModel> modelEnum)
        {
            var lst = new List<DayOfWeek>();
            if (modelEnum != null)
                modelEnum.ForEach(m => lst.Add(Convert(m)));

            return lst;
        }

        /// <summary>
        /// Six days are matched explicitly and Sunday comes from the default branch, so any value
        /// outside the named cases also comes back as Sunday.
        /// </summary>
        public static DayOfWeekEnumModel Convert(DayOfWeek csEnum)
        {
            switch (csEnum)
            {
                case DayOfWeek.Monday:
                    return DayOfWeekEnumModel.Monday;
                case DayOfWeek.Tuesday:
                    return DayOfWeekEnumModel.Tuesday;
                case DayOfWeek.Wednesday:
                    return DayOfWeekEnumModel.Wednesday;
                case DayOfWeek.Thursday:
                    return DayOfWeekEnumModel.Thursday;
                case DayOfWeek.Friday:
                    return DayOfWeekEnumModel.Friday;
                case DayOfWeek.Saturday:
                    return DayOfWeekEnumModel.Saturday;
                default:
                    return DayOfWeekEnumModel.Sunday;
            }
        }

        /// <summary>
        /// Same layout as the overload above: Sunday is the default, so an unmatched model value
        /// maps to Sunday.
        /// </summary>
        public static DayOfWeek Convert(DayOfWeekEnumModel modelEnum)
        {
            switch (modelEnum)
            {
                case DayOfWeekEnumModel.Monday:
                    return DayOfWeek.Monday;
                case DayOfWeekEnumModel.Tuesday:
                    return DayOfWeek.Tuesday;
                case DayOfWeekEnumModel.Wednesday:
                    return DayOfWeek.Wednesday;
                case DayOfWeekEnumModel.Thursday:
                    return DayOfWeek.Thursday;
                case DayOfWeekEnumModel.Friday:
                    return DayOfWeek.Friday;
                case DayOfWeekEnumModel.Saturday:
                    return DayOfWeek.Saturday;
                default:
                    return DayOfWeek.Sunday;
            }
        }

        /// <summary>
        /// Never has no case of its own; it and any unmatched value reach the default. A Never scan
        /// therefore stays Never in both directions.
        /// </summary>
        public static ScanOccurrenceEnumModel Convert(ScanOccurrence csEnum)
        {
            switch (csEnum)
            {
                case ScanOccurrence.Daily:
                    return ScanOccurrenceEnumModel.Daily;
                case ScanOccurrence.Monthly:
                    return ScanOccurrenceEnumModel.Monthly;
                case ScanOccurrence.Weekly:
                    return ScanOccurrenceEnumModel.Weekly;
                default:
                    return ScanOccurrenceEnumModel.Never;
            }
        }

        /// <summary>
        /// The reverse mapping has the same fallback, so Daily, Weekly and Monthly round-trip
        /// unchanged and everything else ends as Never.
        /// </summary>
        public static ScanOccurrence Convert(ScanOccurrenceEnumModel modelEnum)
        {
            switch (modelEnum)
            {
                case ScanOccurrenceEnumModel.Daily:
                    return ScanOccurrence.Daily;
                case ScanOccurrenceEnumModel.Monthly:
                    return ScanOccurrence.Monthly;
                case ScanOccurrenceEnumModel.Weekly:
                    return ScanOccurrence.Weekly;
                default:
                    return ScanOccurrence.Never;
            }
        }

        /// <summary>
        /// An unmatched action defaults to ApproveAndTest, the same fallback as the reverse
        /// overload. As a result, each named value comes back unchanged after a round trip, for
        /// example NotificationOnly to NotificationOnly and back.
        /// </summary>
        public static ApprovalActionEnumModel Convert(ApprovalAction csEnum)
        {
            switch (csEnum)
            {
                case ApprovalAction.Approve:
                    // Approve is the approval "without testing" on screen.
                    return ApprovalActionEnumModel.Approve;
                // The policy name ApproveOnAndTest pairs with the model name ApproveAndTest; the
                // two names differ, so this case cannot be matched by name.
                case ApprovalAction.ApproveOnAndTest:
                    return ApprovalActionEnumModel.ApproveAndTest;
                case ApprovalAction.NotificationOnly:
                    return ApprovalActionEnumModel.NotificationOnly;
                default:
                    return ApprovalActionEnumModel.ApproveAndTest;
            }
        }

        public static ApprovalAction Convert(ApprovalActionEnumModel modelEnum)
        {
            switch (modelEnum)
            {
                case ApprovalActionEnumModel.Approve:
                    return ApprovalAction.Approve;
                case ApprovalActionEnumModel.ApproveAndTest:
                    return ApprovalAction.ApproveOnAndTest;
                case ApprovalActionEnumModel.NotificationOnly:
                    return ApprovalAction.NotificationOnly;
                default:
                    return ApprovalAction.ApproveOnAndTest;
            }
        }

        /// <summary>
        /// Daily, Weekly and Off map by name; anything else becomes Weekly, matching the reverse
        /// overload's fallback.
        /// </summary>
        public static DigestFrequencyEnumModel Convert(DigestFrequency csEnum)
        {
            switch (csEnum)
            {
                case DigestFrequency.Daily:
                    return DigestFrequencyEnumModel.Daily;
                case DigestFrequency.Weekly:
                    return DigestFrequencyEnumModel.Weekly;
                case DigestFrequency.Off:
                    return DigestFrequencyEnumModel.Off;
                default:
                    return DigestFrequencyEnumModel.Weekly;
            }
        }

        public static DigestFrequency Convert(DigestFrequencyEnumModel modelEnum)
        {
            switch (modelEnum)
            {
                case DigestFrequencyEnumModel.Daily:
                    return DigestFrequency.Daily;
                case DigestFrequencyEnumModel.Weekly:
                    return DigestFrequency.Weekly;
                case DigestFrequencyEnumModel.Off:
                    return DigestFrequency.Off;
                default:
                    return DigestFrequency.Weekly;
            }
        }
    }
}
