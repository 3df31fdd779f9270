/*
 * Shared base for endpoint-control rows that maps stored enum and time values to report text. Each
 * converter switches with a catch-all default, so an unlisted enum value still yields a string.
 * Derived rows call these converters from their read-only properties.
 */
using System;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models
{
    public abstract class BaseEPCModel
    {

        protected string ConvertAccessStatusToString(AccessStatus status)
        {
            switch (status)
            {
                case AccessStatus.Allow:
                    return "Allow";
                // Every status but Allow falls here, including undefined numeric values.
                default:
                    return "Block";
            }
        }

        protected string ConvertAccessRequestTypeToString(AccessType accessType)
        {
            switch (accessType)
            {
                case AccessType.Full:
                    return "Full";
                // Only Full maps to "Full"; any other access type prints as "Read".
                default:
                    return "Read";
            }
        }

        protected string ConvertDeviceCategoryString(DeviceCategory deviceCategory)
        {
            switch (deviceCategory)
            {
                case DeviceCategory.CDDVD:
                    return "CD/DVD";
                case DeviceCategory.FloppyDisk:
                    return "Floppy Disks";
                case DeviceCategory.HID:
                    return "HID";
                case DeviceCategory.ImagingDevices:
                    return "Imaging Devices";
                case DeviceCategory.Modems:
                    return "Modems";
                case DeviceCategory.NetworkAdapters:
                    return "Network Adapters";
                case DeviceCategory.PDA:
                    return "PDA";
                case DeviceCategory.Printers:
                    return "Printers";
                case DeviceCategory.StorageDevices:
                    return "Storage Devices";
                // Every category not listed above shares the "Others" label.
                default:
                    return "Others";
            }
        }

        protected string ConvertDateTimeToString(System.DateTime datetime, string format = "MM/dd/yyyy hh:mm tt")
        {
            // The default (minimum) DateTime marks a missing time and prints "N/A". Formatting
            // uses the current culture, so "tt" and the "/" separator follow that culture.
            if (datetime == default(System.DateTime))
                return "N/A";

            return datetime.ToString(format);
        }
    }
}
