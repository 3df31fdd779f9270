/*
 * Base settings for one report card: identity, scope dates and targets, output format, sharing and
 * schedule. Every report-specific card model derives from it. The parameterless constructor
 * supplies defaults: empty lists, PDF format, a one-off occurrence, first day of month with
 * Sunday, and no attachment, schedule or notification. The copy constructor lets a derived card
 * start from another card's settings.
 */
using LANDETRO.SEP.UI.Models.Group.Policies;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Reports
{
    [ExcludeFromCodeCoverage]
    public class ReportCardInfoModel
    {
        /// <summary>
        /// Dereferences model without a check, so it must not be null. The lists are assigned by
        /// reference, so they are shared with the source card and not duplicated.
        /// ShareAccessibility and ShareLink are not copied.
        /// </summary>
        public ReportCardInfoModel(ReportCardInfoModel model)
        {
            DateFromLng = model.DateFromLng;
            DateToLng = model.DateToLng;
            DayOfWeekForMonthly = model.DayOfWeekForMonthly;
            Description = model.Description;
            DeviceNames = model.DeviceNames;
            FirstDayOfMonth = model.FirstDayOfMonth;
            Format = model.Format;
            GeneratedOn = model.GeneratedOn;
            GroupGuids = model.GroupGuids;
            Guid = model.Guid;
            IsAttachment = model.IsAttachment;
            IsFavourite = model.IsFavourite;
            IsScheduled = model.IsScheduled;
            IsTemplate = model.IsTemplate;
            Name = model.Name;
            Occurrence = model.Occurrence;
            ReportTypeId = model.ReportTypeId;
            RunOnDateTime = model.RunOnDateTime;
            SendNotification = model.SendNotification;
            SharedWith = model.SharedWith;
            Owners = model.Owners;
            WeekDays = model.WeekDays;
            AllowedToShareReports = model.AllowedToShareReports;
        }

        public ReportCardInfoModel()
        {
            GroupGuids = new List<string>();
            DeviceNames = new List<string>();
            Format = ReportFormatModel.PDF;
            IsAttachment = false;
            IsScheduled = false;
            SendNotification = false;
            SharedWith = new List<string>();
            Owners = new List<string>();
            Occurrence = ReportOccurrenceModel.Once;
            WeekDays = new List<DayOfWeekEnumModel>();
            FirstDayOfMonth = true;
            DayOfWeekForMonthly = DayOfWeekEnumModel.Sunday;
        }

        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime GeneratedOn { get; set; }
        /// <summary>
        /// Joins GeneratedOn's long date and short time, in the current culture, with a space.
        /// </summary>
        public string GeneratedOnStr
        {
            get
            {
                return GeneratedOn.ToLongDateString() + " " + GeneratedOn.ToShortTimeString();
            }
        }
        public List<string> SharedWith { get; set; }
        public List<string> Owners { get; set; }
        public bool IsAttachment { get; set; }
        public bool IsFavourite { get; set; }
        public bool IsTemplate { get; set; }
        public int ReportTypeId { get; set; }

        // Notification properties
        public bool SendNotification { get; set; }

        // Scope properties
        public DateTime DateFrom { get { return new DateTime(DateFromLng, DateTimeKind.Utc).ToLocalTime(); } }
        /// <summary>
        /// Holds UTC ticks. DateFrom rebuilds a UTC DateTime from them and converts it to local
        /// time, so 0 becomes midnight on 1 January of year 1 UTC, shifted to the local zone.
        /// </summary>
        public long DateFromLng { get; set; }
        public DateTime DateTo { get { return new DateTime(DateToLng, DateTimeKind.Utc).ToLocalTime(); } }
        /// <summary>
        /// Uses the same UTC tick encoding as DateFromLng and is read back through DateTo.
        /// </summary>
        public long DateToLng { get; set; }
        public List<string> GroupGuids { get; set; }
        public List<string> DeviceNames { get; set; }

        // Format
        public ReportFormatModel Format { get; set; }

        //Sharing properties
        public bool AllowedToShareReports { get; set; }
        public ReportAccessibility ShareAccessibility { get; set; }
        public string ShareLink { get; set; }

        // Schedule
        public bool IsScheduled { get; set; }
        /// <summary>
        /// The constructor defaults are Once, no week days, FirstDayOfMonth true and Sunday for the
        /// monthly day of week.
        /// </summary>
        public ReportOccurrenceModel Occurrence { get; set; }
        public DateTime RunOnDateTime { get; set; }
        public List<DayOfWeekEnumModel> WeekDays { get; set; }
        public bool FirstDayOfMonth { get; set; }
        public DayOfWeekEnumModel DayOfWeekForMonthly { get; set; }
    }
}
