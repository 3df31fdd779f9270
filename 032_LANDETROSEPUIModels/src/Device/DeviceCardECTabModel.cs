/*
 * Device-card tab data holding antivirus protection state, an exclusion count, two timestamps and
 * threat rows, with read-only string views of the timestamps produced by the inherited
 * GetLongDate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using LANDETRO.SEP.UI.Models.Dashboard.AntiVirus;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardECTabModel : BaseReturnModel
    {
        public Boolean AVProtectionEnabled { get; set; }
        public Int32 TotalExclusions { get; set; }
        public DateTime LastScan { get; set; }
        public String LastScan_Str
        {
            get { return GetLongDate(LastScan); }
        }
        public DateTime LastdefinitionUpdate { get; set; }
        public String LastdefinitionUpdate_Str
        {
            get { return GetLongDate(LastdefinitionUpdate); }
        }
        /// <summary>
        /// A public field rather than a property, started as an empty list so rows can be added
        /// straight away without a null check.
        /// </summary>
        public List<AVDashboardRowModel> TableThreatRows = new List<AVDashboardRowModel>();
    }
}
