/*
 * Defines three types. The first is a per-device service status, with looked-up name and status
 * texts and an indicator class chosen from the status. The second is a counter that turns a count
 * and a total into a rounded-up percentage. The third is the tiles container, whose lists and
 * settings object come from field initializers and are exposed through plain get/set wrappers, so
 * a new instance starts with empty lists and a settings object.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LANDETRO.SEP.UI.Models.UserSettings;

namespace LANDETRO.SEP.UI.Models.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceServiceStatusModel : BaseReturnModel
    {
        public ServiceTypeModel ServiceNameType { get; set; }
        
        public string ServiceNameStr
        {
            get
            {
                // The key is DeviceServiceStatusModel_Name_ plus the service type's ToString()
                // text; the status text below uses the DeviceServiceStatusModel_Status_ prefix in
                // the same way.
                return GetString("DeviceServiceStatusModel_Name_" + ServiceNameType.ToString());
            }
        }

        public ServiceStatusTypeModel ServiceAgentStatus { get; set; }

        public string ServiceAgentStatusExplainStr
        {
            get
            {
                return GetString("DeviceServiceStatusModel_Status_" + ServiceAgentStatus.ToString());
            }
        }

        public string ServiceAgentStatusIndicatorClass
        {
            get
            {
                // Installing maps to enabled along with Enabled; Failed and every value not listed
                // fall through to failed.
                switch (ServiceAgentStatus)
                {
                    case ServiceStatusTypeModel.Enabled:
                    case ServiceStatusTypeModel.Installing:
                        return "enabled";
                    case ServiceStatusTypeModel.Disabled:
                        return "disabled";
                    case ServiceStatusTypeModel.Failed:
                    default:
                        return "failed";
                }
            }
        }
    }

    [ExcludeFromCodeCoverage]
    public class ServiceStatusCounterModel
    {
        double _serviceCounter;
        int _total;
        public ServiceTypeModel ServiceNameType { get; set; }
        public double ServiceCounter 
        {
            get { return _serviceCounter; }
            set { _serviceCounter = value;}
        }
        public int Total
        {
            get { return _total; }
            set { _total = value; }            
        }
        public double Percentage
        {
            // This uses floating-point division followed by Math.Ceiling, so any fraction rounds
            // up: 1 of 3 gives 33.33, then 34. A Total of 0 does not throw; it gives infinity, or
            // NaN when ServiceCounter is also 0.
            get { return System.Math.Ceiling((ServiceCounter / Total) * 100); }

        }
    }

    [ExcludeFromCodeCoverage]
    public class DeviceTilesInfoModel
    {
        /// <summary>
        /// The setters accept any value, including null, and the getters then return it as is.
        /// </summary>
        List<string> _deviceOS = new List<string>();
        List<DeviceSummaryModel> _devicesTileInfo = new List<DeviceSummaryModel>();
        ManageDevicesUserSettingsModel _mdUserSettings = new ManageDevicesUserSettingsModel();
        List<ServiceStatusCounterModel> _serviceCounters = new List<ServiceStatusCounterModel>();
        public List<ServiceStatusCounterModel> ServiceCounters 
        {
            get { return _serviceCounters; }
            set { _serviceCounters = value;}            
        }

        public List<DeviceSummaryModel> DevicesTileInfo 
        {
            get { return _devicesTileInfo; }
            set { _devicesTileInfo = value; }            
        }

        public List<string> DevicesOperatingSystems
        {
            get { return _deviceOS; }
            set { _deviceOS = value; }
        }
        
        public ManageDevicesUserSettingsModel ManageDeviceUserSettings
        {
            get { return _mdUserSettings; }
            set { _mdUserSettings = value; }            
        }
    }
}
