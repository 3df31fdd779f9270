using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using System.Collections.Generic;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Contract for endpoint control alerts. GetAlertTypesCount and GetAlertsByType both group by
    /// EndPointAlertType. The count for a type should match the length of that type's list, unless
    /// the store changes between the two calls.
    /// </summary>
    public interface IEndPointControlAlertsRepo : IBaseRepo
    {
        /// <summary>
        /// Stores an Endpoint Control Alert
        /// </summary>
        /// <param name="alert">The alert that has to be stored.</param>
        void StoreEndPointControlAlert(LANDETRO.SEP.Store.Base.Data.EndpointControl.EndPointControlAlert alert);

        /// <summary>
        /// Gets all endpoint control alerts.
        /// </summary>
        /// <returns>A list of Endpoint Control Alerts</returns>
        List<LANDETRO.SEP.Store.Base.Data.EndpointControl.EndPointControlAlert> GetEndPointControlAlerts();

        /// <summary>
        /// Gets the alert types count.
        /// </summary>
        /// <returns>A dictionary per alert category showing the count per each</returns>
        Dictionary<LANDETRO.SEP.Store.Base.Data.EndpointControl.EndPointAlertType, int> GetAlertTypesCount();

        /// <summary>
        /// Get the list of alerts for each alert type
        /// </summary>
        /// <returns>A dictionary per alert category with the list of such alerts</returns>
        Dictionary<EndPointAlertType, List<EndPointControlAlert>> GetAlertsByType();
    }
}
