/*
 * Defines the WCF contract for storing and querying device access alerts and endpoint control
 * alerts. Each call has a tenantless form and an overload that adds a tenantName parameter. WCF
 * rejects two operations with the same name in one contract, so every tenant overload sets
 * OperationContract.Name to a distinct wire name, while the C# method names stay overloaded for
 * callers. No operation declares a fault contract, so typed SEPStoreException faults are not part
 * of this contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Store.API
{
    [ServiceContract]
    public interface IEndpointControlStore
    {
        [OperationContract]
        void HideDeviceAlert(List<int> deviceIds);

        [OperationContract]
        void AddDeviceAccessAlert(DeviceAccessAlert alert);

        /// <summary>
        /// Dictionaries cross the wire as collections of key/value pairs, so both sides must be
        /// able to serialize the key enum.
        /// </summary>
        [OperationContract]
        Dictionary<AccessStatus, int> GetAccessAlertCount();

        [OperationContract]
        Dictionary<DeviceCategory, int> GetDeviceUsageCount();

        /// <summary>
        /// DateTime values are serialized together with their Kind, so a local time and a UTC time
        /// with the same clock reading reach the service as different instants.
        /// </summary>
        [OperationContract]
        List<DeviceAlertSummary> GetDeviceAlertSummary(DateTime fromDate, DateTime toDate);

        [OperationContract]
        List<DeviceAccessAlert> GetAllAlerts();

        [OperationContract]
        DeviceAccessAlert GetDeviceAlert(int id);


        [OperationContract]
        void AddEndPointControlAlert(EndPointControlAlert alert);

        [OperationContract]
        List<EndPointControlAlert> GetEndPointAlertsForDateRange(DateTime fromDate, DateTime toDate);

        [OperationContract]
        List<EndPointControlAlert> GetEndPointControlAlerts();

        [OperationContract]
        Dictionary<EndPointAlertType, int> GetAlertTypesCount();

        [OperationContract]
        Dictionary<EndPointAlertType, List<EndPointControlAlert>> GetAlertsByType();

        #region Added For Multi-tenancy
        /// <summary>
        /// The Name here is the wire operation name. Renaming it breaks clients built against the
        /// old name, even though the C# signature does not change.
        /// </summary>
        [OperationContract(Name="AddDeviceAccessAlertForTenant")]
        void AddDeviceAccessAlert(DeviceAccessAlert alert, string tenantName);

        [OperationContract(Name="GetAccessAlertCountForTenant")]
        Dictionary<AccessStatus, int> GetAccessAlertCount(string tenantName);

        [OperationContract(Name="GetDeviceUsageCountForTenant")]
        Dictionary<DeviceCategory, int> GetDeviceUsageCount(string tenantName);

        [OperationContract(Name="GetDeviceAlertSummaryForTenant")]
        List<DeviceAlertSummary> GetDeviceAlertSummary(DateTime fromDate, DateTime toDate, string tenantName);

        [OperationContract(Name="GetAllAlertsForTenant")]
        List<DeviceAccessAlert> GetAllAlerts(string tenantName);

        [OperationContract(Name="AddEndPointControlAlertForTenant")]
        void AddEndPointControlAlert(EndPointControlAlert alert, string tenantName);

        [OperationContract(Name="GetEndPointAlertsForDateRangeForTenant")]
        List<EndPointControlAlert> GetEndPointAlertsForDateRange(DateTime fromDate, DateTime toDate, string tenantName);

        [OperationContract(Name="GetEndPointControlAlertsForTenant")]
        List<EndPointControlAlert> GetEndPointControlAlerts(string tenantName);

        [OperationContract(Name="GetAlertTypesCountForTenant")]
        Dictionary<EndPointAlertType, int> GetAlertTypesCount(string tenantName);

        [OperationContract(Name="GetAlertsByTypeForTenant")]
        Dictionary<EndPointAlertType, List<EndPointControlAlert>> GetAlertsByType(string tenantName);

        #endregion
    }
}
