/*
 * Models for device-card tabs covering antivirus status, installed software and hardware entries.
 * The software and hardware models build a lookup key from their enum value and pass it to the
 * inherited GetString. The processor and motherboard models extend the hardware model with their
 * own fields, so they share its name, type text, detail and manufacturer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using LANDETRO.SEP.UI.Models.Dashboard.AntiVirus;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceCardAVTabModel : BaseReturnModel
    {
        public Boolean AVProtectionEnabled { get; set; }
        public Int32 TotalExclusions { get; set; }
        public DateTime LastScan { get; set; }
        public String LastScan_Str
        {
            // Computed on every read from LastScan and has no setter, so it cannot drift from the
            // stored date.
            get { return GetLongDate(LastScan); }
        }
        public DateTime LastdefinitionUpdate { get; set; }
        public String LastdefinitionUpdate_Str
        {
            get { return GetLongDate(LastdefinitionUpdate); }
        }
        /// <summary>
        /// Started as an empty list like its twin in DeviceCardECTabModel; the two classes declare
        /// the same members separately, so a change to one is not seen by the other.
        /// </summary>
        public List<AVDashboardRowModel> TableThreatRows = new List<AVDashboardRowModel>();
    }
    public class DeviceCardSoftwareModel : BaseReturnModel
    {
        public String Name { get; set; }
        public SoftwareCategory Category { get; set; }
        public String CategoryText
        {
            // The key is the prefix plus the enum value's member name, for example a value named A
            // gives "DeviceCardSoftwareTabViewModel_A"; a numeric value with no named member
            // yields its digits instead.
            get { return GetString("DeviceCardSoftwareTabViewModel_" + Category); }
        }
        public String Version { get; set; }
        public String Vendor { get; set; }
    }
    public class DeviceCardHardwareModel : BaseReturnModel
    {
        public String Name { get; set; }
        public HardwareType DeviceHardwareType { get; set; }
        public String DeviceHardwareTypeText
        {
            // Renaming a HardwareType member changes the key built here, so the matching resource
            // key has to be renamed with it.
            get { return GetString("DeviceCardHardware_HardwareTypeText_" + DeviceHardwareType); }
        }
        public String Detail { get; set; }
        public String Manufacturer { get; set; }
    }
    public class DeviceCardProcessorModel : DeviceCardHardwareModel
    {
        public Int64 Speed { get; set; }
        /// <summary>
        /// Declared separately from the inherited Manufacturer; nothing here links the two values.
        /// </summary>
        public String Vendor { get; set; }
    }
    public class DeviceCardMotherboardModel : DeviceCardHardwareModel
    {
        public String Version { get; set; }
        public String SerialNumber { get; set; }
        public String BiosName { get; set; }
        public String BiosVendor { get; set; }
        public String BiosReleaseDate { get; set; }
        public String BiosSerialNumber { get; set; }
    }
}
