using LANDETRO.SEP.UI.Models.Dashboard.EndpointControl;

namespace LANDETRO.SEP.UI.Models.Home.EndPointControl
{
    /// <summary>
    /// The endpoint control tile of the home page: whether the service is enabled, the device
    /// usage chart, and how many managed devices the service protects.
    /// </summary>
    public class EndPointControlTileModel
    {
        public bool Enabled { get; set; }
        public EndpointControlDeviceUsageDonutModel EndpointControlDeviceUsageDonutModel { get; set; }
        public int TotalManagedDevices { get; set; }
        public int TotalECDevices { get; set; }
    }
}
