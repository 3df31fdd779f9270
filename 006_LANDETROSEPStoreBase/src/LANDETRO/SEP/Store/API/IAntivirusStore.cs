namespace LANDETRO.SEP.Store.API
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data;
    using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;

    /// <summary>
    /// Interface for the antivirus store.
    /// </summary>
    [ServiceContract]
    public interface IAntivirusStore
    {
        /// <summary>
        /// Adds an antivirus entry to the database.
        /// </summary>
        /// <param name="entry">The antivirus entry to be added.</param>
        [OperationContract]
        void AddEntry(AntivirusEntry entry);

        /// <summary>
        /// Adds an antivirus entry to the database.
        /// </summary>
        /// <param name="entry">The antivirus entry to be added.</param>
        /// <param name="tenantName">The tenant name.</param>
        [OperationContract(Name = "AddEntryForTenant")]
        void AddEntry(AntivirusEntry entry, string tenantName);

        /// <summary>
        /// Gets a list of antivirus entries from the database using the specified filters
        /// and sorting by the specified field and order. The pages of results to be returned
        /// can also be specified.
        /// </summary>
        /// <param name="filter">The filter to be used to find matches in the database.</param>
        /// <param name="sortField">The field to use for sorting results.</param>
        /// <param name="ascending">Value indicating whether to sort results in ascending order.</param>
        /// <param name="pageNumber">The results page number.</param>
        /// <param name="pageSize">The results page size.</param>
        /// <returns>A list of antivirus entries from the database that
        /// match the specified filters and paging options, and are sorted
        /// by the specified field and order.</returns>
        [OperationContract]
        List<AntivirusEntry> GetAntivirusEntries(
            AntivirusFilter filter,
            AntivirusEntryType sortField,
            bool ascending,
            int pageNumber,
            int pageSize);

        /// <summary>
        /// Gets a list of antivirus entries from the database using the specified filters
        /// and sorting by the specified field and order. The pages of results to be returned
        /// can also be specified.
        /// </summary>
        /// <param name="filter">The filter to be used to find matches in the database.</param>
        /// <param name="sortField">The field to use for sorting results.</param>
        /// <param name="ascending">Value indicating whether to sort results in ascending order.</param>
        /// <param name="pageNumber">The results page number.</param>
        /// <param name="pageSize">The results page size.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A list of antivirus entries from the database that
        /// match the specified filters and paging options, and are sorted
        /// by the specified field and order.</returns>
        [OperationContract(Name = "GetAntivirusEntriesForTenant")]
        List<AntivirusEntry> GetAntivirusEntries(
            AntivirusFilter filter,
            AntivirusEntryType sortField,
            bool ascending,
            int pageNumber,
            int pageSize,
            string tenantName);

        /// <summary>
        /// Gets a dictionary of counts of threats by storage locations, based on the specified threat name.
        /// </summary>
        /// <param name="threatName">The threat to find storage locations for.</param>
        /// <returns>A dictionary of counts of threats by storage location.</returns>
        [OperationContract]
        Dictionary<StorageLocation, int> GetThreatStatusForThreat(string threatName);

        /// <summary>
        /// Gets a dictionary of counts of threats by storage locations, based on the specified threat name.
        /// </summary>
        /// <param name="threatName">The threat to find storage locations for.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A dictionary of counts of threats by storage location.</returns>
        [OperationContract(Name = "GetThreatStatusForThreatForTenant")]
        Dictionary<StorageLocation, int> GetThreatStatusForThreat(
            string threatName, string tenantName);

        /// <summary>
        /// Gets a tuple of antivirus details.
        /// </summary>
        /// <param name="daldarioId">The Daldario ID.</param>
        /// <returns>A tuple with antivirus details mapped by:
        /// { Item1 = AntivirusEntry, Item2 = DateFound, Item3 = LastCheckDatabase }.</returns>
        [OperationContract]
        Tuple<AntivirusEntry, DateTime, DateTime> GetThreatInfo(string daldarioId);

        /// <summary>
        /// Gets a tuple of antivirus details.
        /// </summary>
        /// <param name="daldarioId">The Daldario ID.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A tuple with antivirus details mapped by:
        /// { Item1 = AntivirusEntry, Item2 = DateFound, Item3 = LastCheckDatabase }.</returns>
        [OperationContract(Name = "GetThreatInfoForTenant")]
        Tuple<AntivirusEntry, DateTime, DateTime> GetThreatInfo(
            string daldarioId, string tenantName);

        /// <summary>
        /// Gets a dictionary of counts of threats by storage locations.
        /// </summary>
        /// <returns>A dictionary of counts of threats by storage location.</returns>
        [OperationContract]
        Dictionary<StorageLocation, int> GetThreatStatus();

        /// <summary>
        /// Gets a dictionary of counts of threats by storage locations.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A dictionary of counts of threats by storage location.</returns>
        [OperationContract(Name = "GetThreatStatusForTenant")]
        Dictionary<StorageLocation, int> GetThreatStatus(string tenantName);

        /// <summary>
        /// Gets a dictionary of counts of threats object status.
        /// </summary>
        /// <returns>A dictionary of counts of threats by object status.</returns>
        [OperationContract]
        Dictionary<ObjectStatus, int> GetThreatSeverity();

        /// <summary>
        /// Gets a dictionary of counts of threats object status.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>A dictionary of counts of threats by object status.</returns>
        [OperationContract(Name = "GetThreatSeverityForTenant")]
        Dictionary<ObjectStatus, int>
            GetThreatSeverity(string tenantName);

        /// <summary>
        /// Get the metadata associated with an agent.
        /// </summary>
        /// <param name="hostname">The name of the host.</param>
        /// <returns>The metadata associated with an agent.</returns>
        [OperationContract]
        AntivirusMetadata GetMetaData(string hostname);

        /// <summary>
        /// Get the metadata associated with an agent.
        /// </summary>
        /// <param name="hostname">The name of the host.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>The metadata associated with an agent.</returns>
        [OperationContract(Name = "GetMetaDataForTenant")]
        AntivirusMetadata GetMetaData(
            string hostname, string tenantName);

        /// <summary>
        /// Updates the timestamp portion of the metadata for a specific host.
        /// </summary>
        /// <param name="data">The type of timestamp to update.</param>
        /// <param name="newDate">The new date.</param>
        /// <param name="hostname">The hostname.</param>
        [OperationContract]
        void TimestampUpdate(
            AntivirusDateType data,
            DateTime newDate,
            string hostname);

        /// <summary>
        /// Updates the timestamp portion of the metadata for a specific host.
        /// </summary>
        /// <param name="data">The type of timestamp to update.</param>
        /// <param name="newDate">The new date.</param>
        /// <param name="hostname">The hostname.</param>
        /// <param name="tenantName">The tenant name.</param>
        [OperationContract(Name = "TimestampUpdateForTenant")]
        void TimestampUpdate(
            AntivirusDateType data,
            DateTime newDate,
            string hostname,
            string tenantName);

        /// <summary>
        /// Updates the location of an antivirus entry in the database.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <param name="daldarioId">The ID of the entry to be updated.</param>
        /// <param name="location">The new location.</param>
        [OperationContract(Name = "UpdateEntryLocationForTenant")]
        void UpdateEntryLocation(
            string tenantName, string daldarioId, StorageLocation location);

        /// <summary>
        /// Gets a list of all the antivirus entries from the database for the given date range.
        /// Result is inclusive of the startDate and endDate.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>A list of all antivirus entries from the database.</returns>
        [OperationContract(Name = "GetAntivirusEntriesForDateRangeForTenant")]
        List<AntivirusEntry>
            GetAntivirusEntriesForDateRange(
                string tenantName,
                DateTime startDate,
                DateTime endDate);

        /// <summary>
        /// Save the antivirus summary for a specific device.
        /// </summary>
        /// <param name="avDeviceSummary">
        /// The antivirus summary by device.
        /// </param>
        /// <param name="tenantName">The tenant name.</param>
        [OperationContract(Name = "AddAntivirusDeviceSummaryForTenant")]
        void AddAntivirusDeviceSummary(
            AntivirusDeviceSummary avDeviceSummary,
            string tenantName);

        /// <summary>
        /// Get the antivirus summary for a specific tenant.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns>
        /// List of antivirus summary for a specific tenant.
        /// </returns>
        [OperationContract(Name = "GetAntivirusSummaryForTenant")]
        List<AntivirusSummary> GetAntivirusSummary(
            string tenantName,
            DateTime startDate,
            DateTime endDate);

        /// <summary>
        /// Get the last antivirus summary date for a specific tenant.
        /// </summary>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>The last antivirus summary date for a specific tenant.</returns>
        [OperationContract(Name = "GetLastAntivirusSummaryDateForTenant")]
        DateTime GetLastAntivirusSummaryDate(string tenantName);

        /// <summary>
        /// Gets the list of AntivirusMetadata instances for special reporting needs.
        /// Returns all groups in the list if the list contains the special wildcard group name.
        /// If any names in the group list are not found in the store, those names will be ignored.
        /// </summary>
        /// <param name="grouups">The groups for which the metadata is needed.</param>
        /// <param name="tenantName">The tenant name.</param>
        /// <returns>
        /// The antivirus metadata for the given group, empty list if none exists.
        /// </returns>
        [OperationContract(Name = "GetMetaDataForGroupsForReporting")]
        List<AntivirusMetadata> GetMetaDataForGroupsForReporting(
            List<string> grouups, string tenantName);
    }
}
