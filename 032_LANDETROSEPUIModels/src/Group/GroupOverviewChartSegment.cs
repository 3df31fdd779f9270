using LANDETRO.SEP.UI.Models.Device;
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Group
{
    [ExcludeFromCodeCoverage]
    public class GroupOverviewChartSegment
    {
        /// <summary>
        /// Name and Type are fixed at construction; the counts and Enabled stay settable.
        /// </summary>
        public GroupOverviewChartSegment(string name, ServiceTypeModel type, int totalDevicesCount)
        {
            this.Name = name;
            this.Type = type;
            // Clamped so the divisor is at least 1: a group with 0 devices reports a total of 1,
            // so a share such as EnabledDevicesCount / TotalDevicesCount never divides by zero (0
            // enabled of 0 devices gives 0/1).
            this.TotalDevicesCount = Math.Max(1, totalDevicesCount);
        }

        public string Name { get; }

        /// <summary>
        /// the service this segment describes
        /// </summary>
        public ServiceTypeModel Type { get; }

        /// <summary>
        /// Is the service currently enabled? Or no?
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Number of devices which have this service enabled.
        /// </summary>
        public int EnabledDevicesCount { get; set; }

        /// <summary>
        /// The total number of devices in the current group
        /// </summary>
        public int TotalDevicesCount { get; set; }
    }
}
