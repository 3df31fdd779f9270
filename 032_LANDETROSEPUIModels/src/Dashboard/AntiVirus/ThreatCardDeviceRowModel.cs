/*
 * Describes one threat occurrence on a device. It is the row type of threat tables and the base of
 * the dashboard row and the general info card. Its _Str properties are recomputed on each read:
 * the date through GetShortDate and the two enums through GetString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class ThreatCardDeviceRowModel : BaseReturnModel
    {
        /// <summary>
        /// Creates InfectedGroupGuids so callers can add to it without a null check.
        /// </summary>
        public ThreatCardDeviceRowModel()
        {
            InfectedGroupGuids = new List<string>();
        }

        public List<string> InfectedGroupGuids;
        public string ThreatID { get; set; }
        public string DeviceName { get; set; }
        public string FileName { get; set; }
        public string FileLocation { get; set; }
        public DateTime DateInfected { get; set; }
        public string Date_Str { get { return GetShortDate(DateInfected); } }
        public long DateInfected_Ticks { get { return DateInfected.Ticks; } }
        public ThreatSeverityEnumModel Severity { get; set; }
        /// <summary>
        /// The lookup key is the prefix plus the enum member name; an undefined numeric value
        /// yields its digits instead, as in ThreatSeverityEnumModel_7.
        /// </summary>
        public string Severity_Str { get { return GetString("ThreatSeverityEnumModel_" + Severity.ToString()); } }
        public ThreatStatusEnumModel Status { get; set; }
        public string Status_Str { get { return GetString("ThreatStatusEnumModel_" + Status.ToString()); } }
        public string ThreatName { get; set; }
    }
}
