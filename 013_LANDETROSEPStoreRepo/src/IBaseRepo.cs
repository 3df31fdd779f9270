using System;
using System.Collections.Generic;
using LANDETRO.SEP.Store.Base;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// Base contract for database repositories. Please do not inherit from this class. If you require a new function type instead of this class, remember to add the new version to the store service, since there is no way to directly add database entries at the moment.
    /// </summary>
    public interface IBaseRepo : IDisposable
    {
        #region CRUD related functionality that shouldn't be in use at the moment
        /// <summary>
        /// Adds the specified list to the store
        /// </summary>
        /// <param name="entry">The list that needs to be added.</param>
        void Add(List<Entry> entry);

        /// <summary>
        /// Adds the specified entry to the store
        /// </summary>
        /// <param name="entry">The entry that needs to be added.</param>
        void Add(Entry entry);

        /// <summary>
        /// Gets the entry with the "id" identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>The entry with the identifier entry</returns>
        Entry Get(int id);

        /// <summary>
        /// Gets all entries from the database
        /// </summary>
        /// <returns>A list of database entries</returns>
        IEnumerable<Entry> GetAll();
        #endregion

        #region Cleanup Related functionality

        /// <summary>
        /// Cleanups the oldest entries from the repository.
        /// </summary>
        /// <param name="recordsToDelete">The number of records to delete.</param>
        void Cleanup(int recordsToDelete);

        /// <summary>
        /// Cleanups the entries older than the specified date.
        /// </summary>
        /// <param name="recordsOlderThan">The date.</param>
        void Cleanup(DateTime recordsOlderThan);

        /// <summary>
        /// Gets the record count in the current repository.
        /// </summary>
        /// <returns>The number of records in the repository</returns>
        int GetRecordCount();
        #endregion

    }
}
