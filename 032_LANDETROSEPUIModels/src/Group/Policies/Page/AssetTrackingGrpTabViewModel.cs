/*
 * Holds the strings for an asset-tracking group-policy tab: general settings with inheritance,
 * then scheduled-scan wording for daily, weekly and monthly occurrence, weekday names, and first
 * or last of the month. Every member is an auto-property with no logic that stays null until set.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace LANDETRO.SEP.UI.Models.Group.Policies.Page
{
    [ExcludeFromCodeCoverage]
    public class AssetTrackingGrpTabViewModel : LocalizableModel
    {
        public String GeneralSettings { get; set; }
        public String GeneralSettingsDesc { get; set; }
        public String Policy { get; set; }
        public String EnableATForPolicy { get; set; }
        public String Inherit { get; set; }
        /// <summary>
        /// Spelled PolicyInheritedForGrp here, unlike PoliyInheritedForGrp in the sibling
        /// antivirus, EC and patch tab models.
        /// </summary>
        public String PolicyInheritedForGrp { get; set; }

        public String ScheduleScanning { get; set; }
        public String ScheduleScanningDescription { get; set; }
        public String Occurance { get; set; }
        public String Daily { get; set; }
        public String Weekly { get; set; }
        public String Monthly { get; set; }
        public String Day { get; set; }
        /// <summary>
        /// Each of the seven day strings, Sun through Sat, is its own property; this class has no
        /// list and no mapping to DayOfWeek.
        /// </summary>
        public String Sun { get; set; }
        public String Mon { get; set; }
        public String Tue { get; set; }
        public String Wed { get; set; }
        public String Thu { get; set; }
        public String Fri { get; set; }
        public String Sat { get; set; }
        public String First { get; set; }
        public String Last { get; set; }
        public String Time { get; set; }
        public String OfTheMonth { get; set; }
        public String RunScanImmediate { get; set; }
        public String At { get; set; }
    }
}
