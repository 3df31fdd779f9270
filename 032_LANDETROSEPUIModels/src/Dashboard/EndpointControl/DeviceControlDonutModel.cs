namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    /// <summary>
    /// Model containing data for the Device Control donut charts
    /// </summary>
    public class DeviceControlDonutModel
    {
        /// <summary>
        /// Both donuts are created up front, so an empty result still yields zero counts.
        /// </summary>
        public EndpointControlAccessTypeDonutModel EndpointControlAccessTypeDonutModel { get; set; } = new EndpointControlAccessTypeDonutModel();

        public EndpointControlDeviceUsageDonutModel EndpointControlDeviceUsageDonutModel { get; set; } = new EndpointControlDeviceUsageDonutModel();
    }
}
