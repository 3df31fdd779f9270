/*
 * Holds a schedule as a kind from the nested enum, a day number and a time of day.
 */
namespace LANDETRO.SEP.Core.PEU.Base
{
    using System;

    public class SEPSchedule
    {
        public ScheduleType Type { get; set; }
        public Int32 ScheduledDay { get; set; }
        public TimeSpan ScheduledTime { get; set; }

        public enum ScheduleType
        {
            Daily,
            Weekly,
            Monthly,
            Custom
        }
    }
}
