using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.UI.Models.Dashboard.EndpointControl
{
    /// <summary>
    /// Model containing data for Endpoint Control's Alert.
    /// </summary>
    public class ECAlertsTableInfoModel
    {
        /// <summary>
        /// Defaults: the device policy is on, while the group policy and the service are off until
        /// set.
        /// </summary>
        public ECAlertsTableInfoModel()
        {
            PolicyEnabled = true;
            GroupPolicyEnabled = false;
            ServiceEnabled = false;
            // Starts as an empty list, so Users and Applications return empty sequences rather
            // than null.
            AccessAlerts = new List<ECDeviceAccessModel>();
        }

        /// <summary>
        /// Access attempt
        /// </summary>
        public IEnumerable<ECDeviceAccessModel> AccessAlerts { get; set; }

        /// <summary>
        /// List of users
        /// </summary>
        public IEnumerable<string> Users => AccessAlerts?.Select(p => p.User).Distinct();

        /// <summary>
        /// List of applications
        /// </summary>
        public IEnumerable<string> Applications => AccessAlerts?.Select(p => p.ApplicationName).Distinct();

        /// <summary>
        /// Device access policy is enabled for this device
        /// </summary>
        public bool PolicyEnabled;

        /// <summary>
        /// Device access policy is enabled for the group this device belongs to
        /// </summary>
        public bool GroupPolicyEnabled;

        /// <summary>
        /// On Off switch specifying whether or not the main service is running
        /// </summary>
        public bool ServiceEnabled;

        /// <summary>
        /// Number specifying how many rows should be displayed in the linechart
        /// </summary>
        public int LimitVal { get; set; }
    }
}
