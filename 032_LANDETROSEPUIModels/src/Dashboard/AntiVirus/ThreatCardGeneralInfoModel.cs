/*
 * Extends the device row for the threat card's general information with first and last occurrence
 * dates, which GetLongDate renders on each read. It also adds a definition link, a description and
 * a status donut that starts empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LANDETRO.SEP.UI.Models.Dashboard.AntiVirus
{
    [ExcludeFromCodeCoverage]
    public class ThreatCardGeneralInfoModel : ThreatCardDeviceRowModel
    {
        public ThreatCardGeneralInfoModel()
        {
        }

        public DateTime FirstOccurance { get; set; }
        public string FirstOccurance_Str { get { return GetLongDate(FirstOccurance); } }
        public DateTime LastOccurance { get; set; }
        public string LastOccurance_Str { get { return GetLongDate(LastOccurance); } }
        public string URLToThreatDef { get; set; }
        public string Description { get; set; }
        public ThreatStatusDonutModel ThreatStatusDonut = new ThreatStatusDonutModel();
    }
}
