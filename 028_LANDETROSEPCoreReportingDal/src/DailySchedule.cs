using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// Represents the specific time this report must be generated on the day given in the class
    /// </summary>
    [DataContract]
    public class DailySchedule : Entity
    {
        #region Properties
        /// <summary>
        /// The day of the week that this report should be generated
        /// </summary>
        [DataMember]
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// The specific time this report must be generated on the day given
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates this DailySchedule using the DailyScheduleData given
        /// </summary>
        /// <param name="dailyScheduleData">The data transfer object to use to create this entity</param>
        public DailySchedule(DailyScheduleData dailyScheduleData)
        {
            // Only the day and time are copied; the key inherited from Entity is left at its
            // default.
            this.DayOfWeek = dailyScheduleData.DayOfWeek;
            // The full DateTime is kept, though only its time of day is meaningful for a weekly
            // slot.
            this.Time = dailyScheduleData.Time;
        }

        /// <summary>
        /// Creates a new daily schedule
        /// </summary>
        /// <param name="time">The report time</param>
        /// <param name="dayOfWeek">The day of the week the report should be generated on</param>
        public DailySchedule(DayOfWeek dayOfWeek, DateTime time)
        {
            // Same fields as the DTO constructor, for callers that already hold the day and time.
            this.DayOfWeek = dayOfWeek;
            // The date part of the value is stored as passed.
            this.Time = time;
        }

        /// <summary>
        /// Do not delete, This is used by the entity framework
        /// </summary>
        private DailySchedule() { }

        #endregion Constructors

        #region Public Override Methods
        /// <summary>
        /// Returns true if the specified object is a DailySchedule which is considered
        /// equal to this object
        /// </summary>
        /// <remarks>
        /// The primary key of a daily schedule is the day of the week it is assigned to
        /// therefore we are checking if the two objects are assigned to the same day of the week
        /// in order to confirm equality in this case.
        /// </remarks>
        public override bool Equals(Object obj)
        {
            // Time is ignored, so two schedules for the same day with different times compare
            // equal.
            DailySchedule schedule = obj as DailySchedule;
            // A null or non-DailySchedule argument is never equal.
            return schedule != null ? schedule.DayOfWeek.Equals(this.DayOfWeek) : false; 
        }

        /// <summary>
        /// Provides an appropriate hashcode for this object
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes on the day alone to agree with Equals; a HashSet of these therefore keeps at
            // most one entry per day.
            return this.DayOfWeek.GetHashCode();
        }

        #endregion Public Override Methods

        #region Methods
        /// <summary>
        /// Converts this report schedule entity into a data transfer object
        /// </summary>
        /// <returns>The report schedule data transfer object</returns>
        public DailyScheduleData AsDailyScheduleData()
        {
            // Builds the transfer object from the two schedule fields only.
            return new DailyScheduleData(DayOfWeek, Time);
        }

        #endregion Public Methods

       
    }
}
