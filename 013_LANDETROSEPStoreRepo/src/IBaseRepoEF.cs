using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Store.Repo
{
    /// <summary>
    /// The base Entity Framework related repository interface.
    /// </summary>
    public interface IBaseRepoEF<TObject>   
        where TObject: class
    {
        #region Get Related Functionality

        /// <summary>
        /// Gets all entries of the type TObject that are stored in the repository
        /// </summary>
        IEnumerable<TObject> GetAll();

        /// <summary>
        /// Gets the entry of type TObject with the spcified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        TObject Get(int id);

        /// <summary>
        /// Finds the first entry that matches the provided expression.
        /// </summary>
        /// <param name="match">The match expression.</param>
        TObject Find(Expression<Func<TObject, bool>> match);

        /// <summary>
        /// Finds all entry of type TObject that match the provided expression.
        /// </summary>
        /// <param name="match">The match.</param>
        ICollection<TObject> FindAll(Expression<Func<TObject, bool>> match);

        /// <summary>
        /// Counts the number of entries of the current type that are present in the database repository.
        /// </summary>
        /// <returns>The number of entries in the databse.</returns>
        int Count();

        #endregion

        #region Get Related Functionality (Async Versions)

        /// <summary>
        /// Gets all entries of the type TObject that are stored in the repository in an asynchronous fashion
        /// </summary>
        Task<ICollection<TObject>> GetAllAsync();

        /// <summary>
        /// Gets the entry of type TObject with the spcified identifier in an asynchronous fashion.
        /// </summary>
        /// <param name="id">The identifier.</param>
        Task<TObject> GetAsync(int id);

        /// <summary>
        /// Finds the first entry that matches the provided expression in an asynchronous fashion.
        /// </summary>
        /// <param name="match">The match expression.</param>
        Task<TObject> FindAsync(Expression<Func<TObject, bool>> match);

        /// <summary>
        /// Finds all entry of type TObject that match the provided expression in an asynchronous fashion.
        /// </summary>
        /// <param name="match">The match.</param>
        Task<ICollection<TObject>> FindAllAsync(Expression<Func<TObject, bool>> match);

        /// <summary>
        /// Counts the number of entries of the current type that are present in the database repository in an asynchronous fashion.
        /// </summary>
        /// <returns>The number of entries in the databse.</returns>
        Task<int> CountAsync();
        #endregion

        #region Modify Related Functionality

        /// <summary>
        /// Adds the specified entry to the repository.
        /// </summary>
        /// <param name="t">The entry that is to be added.</param>
        /// <returns>The database generated id, which is part of the add function.</returns>
        TObject Add(TObject t);

        /// <summary>
        /// Adds a list of objects of type TObject to the repository.
        /// </summary>
        /// <param name="t">The list of entries that are to be added.</param>
        void Add(List<TObject> t);

        /// <summary>
        /// Updates an entry based on its identifier.
        /// </summary>
        /// <param name="updated">The new version of the entry, should share the identifier with the older entry.</param>
        /// <param name="key">The identifier of the entry that is to be updated.</param>
        /// <returns>The new database version of the entry</returns>
        TObject Update(TObject updated, int key);

        /// <summary>
        /// Removes the entry from the database.
        /// </summary>
        void Delete(TObject t);

        #endregion

        #region Modify Related Functionality (Async Versions)

        /// <summary>
        /// Adds the specified entry to the repository in an asynchronous fashion.
        /// </summary>
        /// <param name="t">The entry that is to be added.</param>
        /// <returns>An asynchronous task. The result of the task represents the database generated id.</returns>
        Task<TObject> AddAsync(TObject t);

        /// <summary>
        /// Adds a list of objects of type TObject to the repository in an asynchronous fashion.
        /// </summary>
        /// <param name="t">The list of entries that are to be added.</param>
        /// <returns>An asynchronous task.</returns>
        Task AddAsync(List<TObject> t);

        /// <summary>
        /// Updates an entry based on its identifier in an asynchronous fashion.
        /// </summary>
        /// <param name="updated">The new version of the entry, should share the identifier with the older entry.</param>
        /// <param name="key">The identifier of the entry that is to be updated.</param>
        /// <returns>An asynchronous task. The result of the task represents the new database version of the entry</returns>
        Task<TObject> UpdateAsync(TObject updated, int key);

        /// <summary>
        /// Removes the entry from the database in an asynchronous fashion.
        /// </summary>
        /// <returns>An asynchronous task. The result of the task represents the number of entries that were deleted.</returns>
        Task<int> DeleteAsync(TObject t);

        #endregion
    }
}
