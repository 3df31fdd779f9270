/*
 * Gives report models shared helpers that turn stored values into display text. Most of them
 * return NotAvailable for a missing or undefined value. The patch status helper returns the enum
 * name in every case, and the device category helper maps any unlisted value to "Others".
 */
using System;
using System.Globalization;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Core.Reporting.Designers
{
    /// <summary>
    /// Base of the report models: converts stored values into the text a report shows, with "N/A"
    /// for a missing value.
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// Text shown for a missing value.
        /// </summary>
        public const string NotAvailable = "N/A";

        /// <summary>
        /// Null, empty or whitespace-only text such as "  " becomes "N/A". Any other value is
        /// returned unchanged, without trimming.
        /// </summary>
        protected string HandleNA(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? NotAvailable : value;
        }

        protected string ConvertDateToString(DateTime? date)
        {
            // "g" is the culture's short date plus short time, so the same value prints
            // differently under different thread cultures. A null date gives "N/A".
            return date.HasValue ? date.Value.ToString("g", CultureInfo.CurrentCulture) : NotAvailable;
        }

        protected string ConvertPatchImpactToString(PatchImpact impact)
        {
            // Only Undefined maps to "N/A"; every other value shows its enum name.
            return impact == PatchImpact.Undefined ? NotAvailable : impact.ToString();
        }

        protected string ConvertPatchStatusToString(PatchStatus status)
        {
            // There is no "N/A" case here. A value with no enum member prints as its number.
            return status.ToString();
        }

        protected string ConvertDeviceCategoryString(LANDETRO.SEP.Core.Reporting.Base.DeviceCategory deviceCategory)
        {
            // Returns fixed display labels; any value not listed below falls through to "Others".
            switch (deviceCategory)
            {
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.CDDVD:
                    return "CD/DVD";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.FloppyDisk:
                    return "Floppy Disks";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.StorageDevices:
                    return "Storage Devices";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.Printers:
                    return "Printers";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.PDA:
                    return "PDA";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.NetworkAdapters:
                    return "Network Adapters";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.Modems:
                    return "Modems";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.ImagingDevices:
                    return "Imaging Devices";
                case LANDETRO.SEP.Core.Reporting.Base.DeviceCategory.HID:
                    return "HID";
                default:
                    return "Others";
            }
        }
    }
}
