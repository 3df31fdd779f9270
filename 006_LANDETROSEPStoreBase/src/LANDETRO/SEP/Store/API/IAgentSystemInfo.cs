namespace LANDETRO.SEP.Store.API
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data;
    using LANDETRO.SEP.Store.Base.Utility;

    /// <summary>
    /// Interface for the AgentSystemInfo store.
    /// </summary>
    [ServiceContract]
    public interface IAgentSystemInfo
    {
        /// <summary>
        /// Gets the networks, and the number of devices which have agents installed.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>Result of the requested operation.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        Tuple<int, int> GetManagedNetworkConfigCount(string tenantName);

        /// <summary>
        /// Store the agent system info.
        /// </summary>
        /// <param name="systemInfo">The agent system info.</param>
        /// <param name="hostName">The device host name.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        void StoreAgentSystemInfo(LANDETRO.SEP.Core.ControllerManager.Base.AgentSystemInfo systemInfo, string hostName);

        /// <summary>
        /// Store the agent system info.
        /// </summary>
        /// <param name="systemInfo">The agent system info.</param>
        /// <param name="hostName">The device host name.</param>
        /// <param name="tenantName">The tenant name.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "StoreAgentSystemInfoForTenant")]
        void StoreAgentSystemInfo(LANDETRO.SEP.Core.ControllerManager.Base.AgentSystemInfo systemInfo, string hostName, string tenantName);

        /// <summary>
        /// Gets the agent system info entry for a specific host.
        /// </summary>
        /// <param name="hostName">The name of the host.</param>
        /// <returns>Agent system info.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        AgentSystemInfo GetAgentSystemInfo(string hostName);

        /// <summary>
        /// Gets the agent system info entry for a specific host.
        /// </summary>
        /// <param name="hostName">The name of the host.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>Agent system info.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetAgentSystemInfoForTenant")]
        AgentSystemInfo GetAgentSystemInfo(string hostName, string tenantName);

        /// <summary>
        /// Gets the agent's system storage statistics.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A <see cref="StorageStatistics"/> object.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetStorageStatisticsForTenant")]
        StorageStatistics GetStorageStatistics(string tenantName);
        
        /// <summary>
        /// Gets agent's system OS distribution. The Os type is returned in the servicepack string.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A dictionary of os types (as string) and number of devices for that operating system.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetAgentSystemInfoOsDistributionForTenant")]
        Dictionary<string, int> GetAgentSystemInfoOsDistribution(
            string tenantName);

        /// <summary>
        /// Gets all agent system infos.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A list of <see cref="AgentSystemInfo"/> containing all stored data.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetAllAgentSystemInfoForTenant")]
        IEnumerable<AgentSystemInfo> GetAllAgentSystemInfoForTenant(string tenantName);

        /// <summary>
        /// Gets the wrapped agent system info entry for a specific host.
        /// </summary>
        /// <param name="hostName">The name of the host.</param>
        /// <returns>Wrapped agent system info.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        LANDETRO.SEP.Core.ControllerManager.Base.AgentSystemInfo GetWrapperAgentSystemInfo(string hostName);

        /// <summary>
        /// Gets the wrapped agent system info entry for a specific host.
        /// </summary>
        /// <param name="hostName">The name of the host.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>Wrapped agent system info.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetWrapperAgentSystemInfoForTenant")]
        LANDETRO.SEP.Core.ControllerManager.Base.AgentSystemInfo GetWrapperAgentSystemInfo(
            string hostName, string tenantName);

        /// <summary>
        /// Gets the agent system info entries for a specific hosts.
        /// </summary>
        /// <param name="hostNames">Name of the hosts.</param>
        /// <returns>Agent system infos.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetMultipleAgentSystemInfo")]
        List<AgentSystemInfo> GetAgentSystemInfo(List<string> hostNames);

        /// <summary>
        /// Gets the agent system info entries for a specific hosts.
        /// </summary>
        /// <param name="hostNames">Name of the hosts.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>Agent system infos.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetMultipleAgentSystemInfoForTenant")]
        List<AgentSystemInfo> GetAgentSystemInfo(
            List<string> hostNames, string tenantName);

        /// <summary>
        /// Gets the wrapped agent system info entries for a specific hosts.
        /// </summary>
        /// <param name="hostNames">Name of the hosts.</param>
        /// <returns>Wrapped agent system infos.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetMultipleWrapperAgentSystemInfo")]
        List<LANDETRO.SEP.Core.ControllerManager.Base.AgentSystemInfo> GetWrapperAgentSystemInfo(
            List<string> hostNames);

        /// <summary>
        /// Gets the wrapped agent system info entries for a specific hosts.
        /// </summary>
        /// <param name="hostNames">Name of the hosts.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>Wrapped agent system infos.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetMultipleWrapperAgentSystemInfoForTenant")]
        List<LANDETRO.SEP.Core.ControllerManager.Base.AgentSystemInfo> GetWrapperAgentSystemInfo(
            List<string> hostNames, string tenantName);

        /// <summary>
        /// Updates the timestamp for a specific host.
        /// </summary>
        /// <param name="hostName">The name of the host.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        void UpdateTimestamp(string hostName);

        /// <summary>
        /// Updates the timestamp for a specific host.
        /// </summary>
        /// <param name="hostName">The name of the host.</param>
        /// <param name="tenantName">The tenant name.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "UpdateTimestampForTenant")]
        void UpdateTimestamp(string hostName, string tenantName);

        /// <summary>
        /// Updates the timestamp for specific hosts.
        /// </summary>
        /// <param name="hostNames">Name of the hosts.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "UpdateMultipleTimestamps")]
        void UpdateTimestamp(List<string> hostNames);

        /// <summary>
        /// Updates the timestamp for specific hosts.
        /// </summary>
        /// <param name="hostNames">Name of the hosts.</param>
        /// <param name="tenantName">The tenant name.</param>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "UpdateMultipleTimestampsForTenant")]
        void UpdateTimestamp(
            List<string> hostNames, string tenantName);

        /// <summary>
        /// Gets the host names or the device that checked in over the specified period.
        /// </summary>
        /// <param name="period">The wanted period.</param>
        /// <returns>A list of the host names that were updated.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        List<string> GetActivelyUpdatedDevices(TimeSpan period);

        /// <summary>
        /// Gets the host names or the device that checked in over the specified period.
        /// </summary>
        /// <param name="period">The wanted period.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A list of the host names that were updated.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract(Name = "GetActivelyUpdatedDevicesForTenant")]
        List<string> GetActivelyUpdatedDevices(
            TimeSpan period, string tenantName);

        /// <summary>
        /// Gets the <see cref="AgentSystemInfo"/> objects in the database matching the given date filters.
        /// </summary>
        /// <param name="dateFilters">A list of date time filters.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <param name="deviceHostNames">A list of host names. Only the <see cref="AgentSystemInfo"/> objects from these devices will be returned.</param>
        /// <param name="reportOriginatorGuid">The report originator id.</param>
        /// <returns>A list of <see cref="AgentSystemInfo"/> objects.</returns>
        [FaultContract(typeof(SEPStoreException))]
        [OperationContract]
        IEnumerable<AgentSystemInfo> GetAgentSystemInfoForReporting(IEnumerable<SearchDateFilter> dateFilters, string tenantName, IEnumerable<string> deviceHostNames, string reportOriginatorGuid);
    }
}
