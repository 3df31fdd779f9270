namespace LANDETRO.SEP.Store.API
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Inteface for the AssetTracking store.
    /// </summary>
    [ServiceContract]
    public interface IAssetTracking
    {
        /// <summary>
        /// Stores an AssetTrackingInfo object in the store.
        /// </summary>
        /// <param name="info">The AssetTrackingInfo object.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        void StoreAssetTrackingInfo(
            AssetTrackingInfo info);

        /// <summary>
        /// Stores an AssetTrackingInfo object in the store.
        /// </summary>
        /// <param name="info">The AssetTrackingInfo object.</param>
        /// <param name="tenantName">The tenant name.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "StoreAssetTrackingInfoForTenant")]
        void StoreAssetTrackingInfo(
            AssetTrackingInfo info, string tenantName);

        /// <summary>
        /// Gets the AssetTrackingInfo object associated with the given host from the store.
        /// </summary>
        /// <param name="hostName">The host name.</param>
        /// <returns>The AssetTrackingInfo object.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        AssetTrackingInfo GetAssetTrackingInfo(string hostName);

        /// <summary>
        /// Gets the AssetTrackingInfo object associated with the given host from the store.
        /// </summary>
        /// <param name="hostName">The host name.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>The AssetTrackingInfo object.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetAssetTrackingInfoForTenant")]
        AssetTrackingInfo GetAssetTrackingInfo(
            string hostName, string tenantName);

        /// <summary>
        /// Deletes an asset tracking info record.
        /// </summary>
        /// <param name="hostName">The hostname of the device to remove.</param>
        /// <param name="tenantName">The tenant name.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "DeleteAssetTrackingInfoForTenant")]
        void DeleteAssetTrackingInfo(string hostName, string tenantName);

        /// <summary>
        /// Gets the asset tracking info of all the device in the tenant which match the given date filters, and are a part of the managed network.
        /// </summary>
        /// <param name="dateFilters">The wanted date filters.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <param name="deviceHostNames">A list of host names. Only the <see cref="AssetTrackingInfo"/> objects from these devices will be returned.</param>
        /// <param name="reportOriginatorGuid">The report originator id.</param>
        /// <returns>The asset tracking information of the wanted devices.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        IEnumerable<AssetTrackingInfo> GetAssetInfoForReporting(
            IEnumerable<SearchDateFilter> dateFilters, string tenantName, IEnumerable<string> deviceHostNames, string reportOriginatorGuid);

        /// <summary>
        /// Gets the RAM information of all the managed devices.
        /// </summary>
        /// <returns>A <see cref="DeviceMemory"/> object containing the sum of all RAM information for all devices.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        DeviceMemory GetRamInfo();

        /// <summary>
        /// Gets the software average information of all managed devices.
        /// </summary>
        /// <returns>A <see cref="SoftwareAverageInfo"/> object containing the average number of software for all managed devices.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        SoftwareAverageInfo GetSoftwareAverageInfo();
    }
}
