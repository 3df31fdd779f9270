/*
 * Defines the device summary that DeviceModel and PatchCardDeviceRowModel build on, a patch card
 * row adding manufacturer, model and status, and a holder of those rows with manufacturer and OS
 * lists. The type and status texts are built on each read by appending the value's ToString() text
 * to a fixed key, which GetString then looks up.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;

namespace LANDETRO.SEP.UI.Models.Device
{

    [ExcludeFromCodeCoverage]
    public class DeviceSummaryModel : DeviceBasicInfoModel
    {
        public DeviceTypeModel Type;
        public string TypeStr
        {
            get
            {
                // For example, a Type whose text is X looks up DeviceSummaryModel_DeviceType_X, so
                // renaming a value changes the key.
                return GetString("DeviceSummaryModel_DeviceType_"+Type.ToString());
            }
        }
        public VisualAgentStatusModel VisualAgentStatus { get; set; }
        public string VisualAgentStatusStr
        {
            get
            {
                // No lookup happens here: the status's own ToString() text is returned directly.
                return this.VisualAgentStatus.ToString();
            }
        }

        public string OS { get; set; }
        public string IP { get; set; }
        public List<DeviceServiceStatusModel> ServiceStats { get; set; }
        public string Alias { get; set; }
        public string LastSeenStr { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class PatchCardDeviceRowModel : DeviceSummaryModel
    {
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public PatchStatusModel Status { get; set; }

        public string Status_Str
        {
            // Uses the PatchUpdateTableRowModel_PatchStatus_ key prefix with the text of Status
            // appended.
            get { return this.GetString("PatchUpdateTableRowModel_PatchStatus_" + this.Status); }
        }
    }

    [ExcludeFromCodeCoverage]
    public class PatchCardDevicesTabModel
    {
        public List<PatchCardDeviceRowModel> Devices = new List<PatchCardDeviceRowModel>();
        public List<string> Manufacturers = new List<string>();
        public List<string> OperatingSystems = new List<string>();
    }
}
