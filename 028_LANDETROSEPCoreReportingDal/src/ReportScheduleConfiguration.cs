using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LANDETRO.SEP.Core.Reporting.Base;
using System.ComponentModel.DataAnnotations.Schema;
using LANDETRO.SEP.Core.Reporting.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// Stores configuration for a report including the report parameters that this report is generated with
    /// and a list of recipients with which the report should be emailed
    /// </summary>
    [DataContractAttribute]
    public class ReportScheduleConfiguration : CustomReportConfiguration
    {
        #region Vars
        /// <summary>
        /// Floor for generation times; any earlier value, including DateTime.MinValue, is raised to
        /// this.
        /// </summary>
        public static readonly DateTime NeverDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets/Sets a collection of DailySchedule objects that determine what days the report should be generated on
        /// and the specific time of each day that it should be generated
        /// </summary>
        [DataMember]
        public List<DailySchedule> DailySchedules { get; set; }


        /// <summary>
        /// Gets/Sets the next time this report should be generated at
        /// </summary>
        [DataMember]
        public DateTime NextGenerationTime { get; set; }

        /// <summary>
        /// Gets/Sets the last time this report was generated
        /// </summary>
        [DataMember]
        public DateTime LastGenerationTime { get; set; }

        /// <summary>
        /// Gets/Sets the frequency at which this report should be generated
        /// </summary>
        [DataMember]
        public ReportOccurrence ReportOccurrence { get; set; }

        /// <summary>
        /// Gets/sets the time this report should be generated on for the ReportOccurence HighIsPriority for which only 1 time is valid
        /// </summary>
        [DataMember]
        public DateTime OnTime { get; set; }

        /// <summary>
        /// Used by ReportOccurrenceMonthly to determine whether we need to generate on the first or last day of the month
        /// </summary>
        [DataMember]
        public DaysCriteria FirstOrLast { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Creates a report schedule configuration with it's report configuration specified
        /// and the report time specified as well.
        /// </summary>
        /// <remarks>
        /// This overload uses a dictionary with KeyValue pairs which is then
        /// used to create a HashSet of DailyScheduleData objects.
        /// This is not necessary to differentiate from the version of the constructor
        /// that uses a HashSet of DailySchedule because HastSet of DailySchedule differentiates
        /// by DayOfWeek only so a dictionary of KeyValuePair will yield the same result as the
        /// version of the constructor that received the HashSet of DailySchedule because it
        /// will be convereted to a HashSet of DailySchedule in this constructor
        /// (which was the original signature of the version of the constructor that does not convert the datatype).
        /// </remarks>
        /// <param name="reportConfiguration">Report Configuration</param>
        /// <param name="nextGenerationTime">The date and time the report should next be generated. </param>
        /// <param name="reportOccurrence">The frequency this report should be generated</param>
        /// <param name="days">Collection of daily schedules determining which days and times this report should be generated</param>
        public ReportScheduleConfiguration(
            ReportConfiguration reportConfiguration,
            DateTime nextGenerationTime,
            DateTime lastGenerationTime,
            ReportOccurrence reportOccurrence,
            Dictionary<DayOfWeek, DateTime> days) :
            base(reportConfiguration)
        {
            //Make sure date spas are OK - min value should not be allowed
            this.NextGenerationTime = nextGenerationTime < NeverDateTime ? NeverDateTime : nextGenerationTime;
            // Same clamp as the next generation time: 0001-01-01 becomes 1900-01-01 UTC.
            this.LastGenerationTime = lastGenerationTime < NeverDateTime ? NeverDateTime : lastGenerationTime;
            // Stored as given.
            this.ReportOccurrence = reportOccurrence;
            // Dictionary keys are unique, so this list holds at most one schedule per day.
            this.DailySchedules = new List<DailySchedule>();

            //Convert the dictionary into a HashSet
            foreach (KeyValuePair<DayOfWeek, DateTime> schedule in days)
            {
                // A null dictionary throws here, since foreach enumerates it.
                this.DailySchedules.Add(
                    new DailySchedule(schedule.Key, schedule.Value));
            }

            //Setup the on time
            this.OnTime = this.NextGenerationTime;

            //Initialised the FirstOrLastDay to match the one in the constructor
            this.FirstOrLast = default(DaysCriteria);
        }


        /// <summary>
        /// Creates a report schedule configuration with it's report configuration specified
        /// and the report time specified as well.
        /// </summary>
        /// <remarks>
        /// This version of the constructor uses an empty list if the HashSet passed is null
        /// </remarks>
        /// <param name="reportConfiguration">Report Configuration</param>
        /// <param name="nextGenerationTime">The date and time the report should next be generated. </param>
        /// <param name="reportOccurrence">The frequency this report should be generated</param>
        /// <param name="dailySchedules">Collection of daily schedules determining which days and times this report should be generated</param>
        public ReportScheduleConfiguration(
            ReportConfiguration reportConfiguration,
            DateTime nextGenerationTime,
            DateTime lastGenerationTime,
            ReportOccurrence reportOccurrence,
            HashSet<DailySchedule> dailySchedules) :
            base(reportConfiguration)
        {
            //Make sure date spas are OK - min value should not be allowed
            this.NextGenerationTime = nextGenerationTime < NeverDateTime ? NeverDateTime : nextGenerationTime;
            // Same clamp as the next generation time.
            this.LastGenerationTime = lastGenerationTime < NeverDateTime ? NeverDateTime : lastGenerationTime;
            // Stored as given.
            this.ReportOccurrence = reportOccurrence;

            //Initialized the list
            this.DailySchedules = dailySchedules == null ? new List<DailySchedule>() : dailySchedules.ToList();

            //Setup the on time
            this.OnTime = this.NextGenerationTime;

            //Initialised the FirstOrLastDay to match the one in the constructor
            this.FirstOrLast = default(DaysCriteria);
        }

        /// <summary>
        /// Creates a report schedule configuration with it's report configuration specified
        /// and the report time specified as well.
        /// </summary>
        /// <param name="reportConfiguration">Report Configuration</param>
        /// <param name="nextGenerationTime">The date and time the report should next be generated. </param>
        /// <param name="reportOccurrence">The frequency this report should be generated</param>
        public ReportScheduleConfiguration(
            ReportConfiguration reportConfiguration,
            DateTime nextGenerationTime,
            DateTime lastGenerationTime,
            ReportOccurrence reportOccurrence) :
            base(reportConfiguration)
        {
            //Make sure date spas are OK - min value should not be allowed
            this.NextGenerationTime = nextGenerationTime < NeverDateTime ? NeverDateTime : nextGenerationTime;
            // Same clamp as the next generation time.
            this.LastGenerationTime = lastGenerationTime < NeverDateTime ? NeverDateTime : lastGenerationTime;
            // Stored as given.
            this.ReportOccurrence = reportOccurrence;

            //Initialized the list
            this.DailySchedules = new List<DailySchedule>();

            //Setup the on time
            this.OnTime = this.NextGenerationTime;

            //Initialised the FirstOrLastDay to match the one in the constructor
            this.FirstOrLast = default(DaysCriteria);

        }


        /// <summary>
        /// Create a report schedule config from a dto
        /// </summary>
        /// <param name="source"></param>
        public ReportScheduleConfiguration(ScheduledReportConfigData source)
            : base((CustomReportConfigData)source)
        {
            //Copy the values
            this.NextGenerationTime = source.NextGenerationTime;
            // Unlike the other constructors, the transfer object's times are not clamped to
            // NeverDateTime.
            this.LastGenerationTime = source.LastGenerationTime;
            // Stored as given.
            this.ReportOccurrence = source.ReportOccurrence;
            // Starts empty so that a null source list still gives a usable collection.
            this.DailySchedules = new List<DailySchedule>();

            //Check if not null
            if (source.DailySchedules != null)
            {
                // Schedules are added as they come, with no de-duplication by day.
                foreach (var sch in source.DailySchedules)
                {
                    //Convert the hash set
                    this.DailySchedules.Add(new DailySchedule(sch));
                }
            }

            //Just CC the other properties
            this.OnTime = source.OnTime;
            // Copied as given, whereas the other constructors reset it to the default.
            this.FirstOrLast = source.FirstOrLast;
        }

        /// <summary>
        /// Do not delete, This is used by the entity framework
        /// </summary>
        public ReportScheduleConfiguration() : this (null, NeverDateTime, NeverDateTime, default(ReportOccurrence)) { }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the ReportScheduleConfigurationData version of this report so that
        /// it can be sent via service calls
        /// </summary>
        /// <returns>This entity object as ReportScheduleConfigurationData</returns>
        public ScheduledReportConfigData AsScheduledReportConfigData()
        {
            // DailyScheduleData's own equality decides whether two schedules for the same day both
            // survive.
            HashSet<DailyScheduleData> schedules = new HashSet<DailyScheduleData>();
            foreach (DailySchedule sch in this.DailySchedules)
            {
                // Any duplicate that DailyScheduleData treats as equal is silently dropped.
                schedules.Add(sch.AsDailyScheduleData());
            }

            //Return it
            return new ScheduledReportConfigData(
                      ReportConfiguration.AsReportConfigData()
                    , ReportOccurrence
                    , NextGenerationTime
                    , LastGenerationTime
                    , schedules) { OnTime = this.OnTime, FirstOrLast = this.FirstOrLast };
        }
        
        #endregion 
    }
}
