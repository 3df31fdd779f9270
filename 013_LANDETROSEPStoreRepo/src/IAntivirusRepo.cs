using System;
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Provides specific functionality for accessing antivirus related data.
    /// </summary>
    public interface IAntivirusRepo : IBaseRepo
    {
        /// <summary>
        /// Stores a new antivirus entry in the store.
        /// </summary>
        /// <param name="entry">The antivirus entry.</param>
        void StoreAntivirusEntry(AntivirusEntry entry);

        /// <summary>
        /// Gets a list of antivirus entries filtered by the provided filter object
        /// </summary>
        /// <param name="filter">The antivirus filter that contains the filter parameters.</param>
        /// <param name="sortField">The name of the field used for sorting.</param>
        /// <param name="ascending">If set to <c>true</c>, the sorting will be done by ascending order, otherwise, the sorting will be done by a descending order.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>A list of antivirus entries corresponding to the set pagination values and sorting criteria.</returns>
        List<AntivirusEntry> GetAntivirusEntries(AntivirusFilter filter, AntivirusEntryType sortField, bool ascending, int pageNumber, int pageSize);

        /// <summary>
        /// Gets a dictionary containing all devices that have the threat in the parameter with a count for each level
        /// </summary>
        /// <param name="threatName">The name of the threat to match</param>
        /// <returns>A dictionary containing the enumeration of threat status values and the count for each of them</returns>
        Dictionary<StorageLocation, int> GetThreatStatus(string threatName);

        /// <summary>
        /// Returns the most recent detection, first seen and last seen dates for the specified threat
        /// </summary>
        /// <param name="daldarioId">The Daldario id of the specified threat</param>
        /// <returns>A tuple containing the most recent threat entry, whic the first seen and last seen dates</returns>
        Tuple<AntivirusEntry, DateTime, DateTime> GetThreatInfo(string daldarioId);

        /// <summary>
        /// This overload takes no threat name, so its counts per storage location are not limited
        /// to one threat. GetThreatSeverity groups by ObjectStatus rather than by location.
        /// </summary>
        Dictionary<StorageLocation, int> GetThreatStatus();
        Dictionary<ObjectStatus, int> GetThreatSeverity();
        /// <summary>
        /// Entries are addressed by their Daldario id, as in GetThreatInfo. This changes the
        /// stored location of every entry for that threat, which shifts the counts returned by
        /// GetThreatStatus.
        /// </summary>
        void UpdateEntryLocation(string daldarioId, StorageLocation location);
        /// <summary>
        /// Returns antivirus entries within the given start and end dates, with no filter, paging
        /// or sorting. Unlike GetAntivirusEntries, the whole result set is loaded into one list.
        /// </summary>
        List<AntivirusEntry> GetAntivirusEntriesForDateRange(DateTime startDate, DateTime endDate);
    }
}
