/*
 * Holds the parts of a temporary access key: start and end dates and times, a duration, a list of
 * device classes and the request key.
 */
using System;
using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.TempAccess
{
    public class TempAccessKeyStructure
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public int Duration { get; set; }
        public List<int> DeviceClassess { get; set; }
        public string RequestKey { get; set; }
    }
}
