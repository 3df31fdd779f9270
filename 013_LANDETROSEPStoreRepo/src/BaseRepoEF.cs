using LANDETRO.SEP.Store.Base;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Store.Repo
{
    public class BaseRepoEF<TObject, TBaseContext> : IDisposable, IBaseRepoEF<TObject>
               where TObject : class
               where TBaseContext : DbContext
    {
        #region Fields

        private const string CAT = "BaseRepoEF";

        #endregion

        /// <summary>
        /// Used to interact with the database that does not require modification by the program.
        /// </summary>
        protected TBaseContext ROAVContext { get; set; }

        /// <summary>
        /// Used to interact with the database that requires modification by the program.
        /// </summary>
        protected TBaseContext WOAVContext { get; set; }

        protected BaseRepoEF()
        {
        }

        #region GetAll

        /// <summary>
        /// Get all items in the TObject set. Use this method only for read only scenarios.
        /// </summary>
        public IEnumerable<TObject> GetAll()
        {
            // The DbSet is returned unmaterialised, so the query runs each time the caller
            // enumerates it and only while the read context is still alive.
            return ROAVContext.Set<TObject>();

        }

        /// <summary>
        /// Get all items in the TObject set. Use this method for read and write scenarios.
        /// </summary>
        public IEnumerable<TObject> GetAllForModification()
        {
            // Entities enumerated from here are tracked by the write context, so changes to them
            // are saved by that context's next SaveChanges.
            return WOAVContext.Set<TObject>();
        }

        /// <summary>
        /// Get all items in the TObject set.
        /// </summary>
        public ICollection<TObject> GetAll( params string[ ] eagerLoadedEntities )
        {
            // eagerLoadedEntities must hold at least one path; an empty array throws
            // IndexOutOfRangeException here, and unlike Find and FindAll this overload has no
            // guard returning null.
            DbQuery<TObject> set = ( DbQuery<TObject> )ROAVContext.Set<TObject>( ).Include( eagerLoadedEntities[ 0 ] );
            for ( int i = 1; i < eagerLoadedEntities.Length; i++ )
                set = set.Include( eagerLoadedEntities[ i ] );
            return set.ToList( );
        }

        protected IQueryable<TObject> GetAllAsQueryable()
        {
            // The cast to DbQuery is needed because AsNoTracking on DbQuery returns a DbQuery;
            // results are not tracked, so edits to them are never saved.
            return ( ( DbQuery<TObject> )ROAVContext.Set<TObject>( ) ).AsNoTracking( );
        }

        protected IQueryable<TObject> GetAllAsQueryable( params string[ ] eagerLoadedEntities )
        {
            // AsNoTracking is applied on every Include so the query stays untracked, and the read
            // context never keeps these entities in its cache.
            DbQuery<TObject> set = ( DbQuery<TObject> )ROAVContext.Set<TObject>( ).Include( eagerLoadedEntities[ 0 ] ).AsNoTracking( );
            for ( int i = 1; i < eagerLoadedEntities.Length; i++ )
                set = set.Include( eagerLoadedEntities[ i ] ).AsNoTracking( );
            return set;
        }
        /// <summary>
        /// Get all items in the TObject set.
        /// </summary>
        public async Task<ICollection<TObject>> GetAllAsync()
        {
            return await ROAVContext.Set<TObject>().ToListAsync();
        }

        #endregion GetAll

        #region Get

        /// <summary>
        /// Gets the specified TObject with the provided id. Use this method only for read only scenarios.
        /// </summary>
        /// <param name="id">The id of the TObject to retrieve.</param>
        /// <returns>TObject</returns>
        public TObject Get(int id)
        {
            // Find checks the read context's cache before querying, so it can return a stale copy
            // that Update later reloads.
            return ROAVContext.Set<TObject>().Find(id);
        }

        public async Task<TObject> GetAsync(int id)
        {
            return await ROAVContext.Set<TObject>().FindAsync(id);
        }

        #endregion Get

        #region Find

        /// <summary>
        /// Returns the single instance of the TObject matching the provided predicate from the store. Use this method for read and write scenarios.
        /// </summary>
        /// <param name="match">Predicate to use when matching the TObject</param>
        /// <returns>TObject</returns>
        public TObject FindForModification( Expression<Func<TObject, bool>> match )
        {
            // SingleOrDefault throws InvalidOperationException when more than one row matches, and
            // returns null when none does.
            return WOAVContext.Set<TObject>( ).SingleOrDefault( match );
        }

        /// <summary>
        /// Find by using the Single() of LINQ while eagerly loading specific entities. Use this method for read and write scenarios.
        /// </summary>
        public TObject FindForModification(Expression<Func<TObject, bool>> match, string eagerLoadedEntity)
        {
            DbQuery<TObject> set = (DbQuery<TObject>)WOAVContext.Set<TObject>();
            set = set.Include(eagerLoadedEntity);

            return set.SingleOrDefault(match);
        }

        /// <summary>
        /// Find by using the Single() of LINQ while eagerly loading specific entities. Use this method for read and write scenarios.
        /// </summary>
        public TObject FindForModification( Expression<Func<TObject, bool>> match, params string[] eagerLoadedEntities )
        {
            // An empty or null list of paths yields null, not an unfiltered lookup, so callers
            // cannot tell it apart from "no match".
            if ( eagerLoadedEntities == null || eagerLoadedEntities.Length == 0 )
                return null;

            DbQuery<TObject> set = ( DbQuery<TObject> )WOAVContext.Set<TObject>( ).Include( eagerLoadedEntities[ 0 ] );
            for ( int i = 1; i < eagerLoadedEntities.Length; i++ )
                set = set.Include( eagerLoadedEntities[ i ] );

            return set.SingleOrDefault( match );
        }


        /// <summary>
        /// Returns the single instance of the TObject matching the provided predicate from the store. Use this method only for read only scenarios.
        /// </summary>
        /// <param name="match">Predicate to use when matching the TObject</param>
        /// <returns>TObject</returns>
        public TObject Find( Expression<Func<TObject, bool>> match )
        {
            return ROAVContext.Set<TObject>( ).SingleOrDefault( match );
        }

        /// <summary>
        /// Find by using the Single() of LINQ while eagerly loading specific entities. Use this method only for read only scenarios.
        /// </summary>
        public TObject Find(Expression<Func<TObject, bool>> match, string eagerLoadedEntity)
        {
            DbQuery<TObject> set = (DbQuery<TObject>)ROAVContext.Set<TObject>();
            set = set.Include(eagerLoadedEntity);

            return set.SingleOrDefault(match);
        }

        /// <summary>
        /// Find by using the Single() of LINQ while eagerly loading specific entities. Use this method only for read only scenarios.
        /// </summary>
        public TObject Find( Expression<Func<TObject, bool>> match, params string[ ] eagerLoadedEntities )
        {
            if ( eagerLoadedEntities == null || eagerLoadedEntities.Length == 0 )
                return null;

            DbQuery<TObject> set = ( DbQuery<TObject> )ROAVContext.Set<TObject>( ).Include( eagerLoadedEntities[ 0 ] );
            for ( int i = 1; i < eagerLoadedEntities.Length; i++ )
                set = set.Include( eagerLoadedEntities[ i ] );

            return set.SingleOrDefault( match );
        }

        /// <summary>
        /// Returns the single instance of the TObject matching the provided predicate from the store.
        /// </summary>
        /// <param name="match">Predicate to use when matching the TObject</param>
        /// <returns>TObject</returns>
        public async Task<TObject> FindAsync( Expression<Func<TObject, bool>> match )
        {
            return await ROAVContext.Set<TObject>( ).SingleOrDefaultAsync( match );
        }

        /// <summary>
        /// Returns all instances of the TObject matching the provided predicate from the store. Use this method only for read only scenarios.
        /// </summary>
        /// <param name="match">Predicate to use when matching the TObject</param>
        /// <returns>TObject</returns>
        public ICollection<TObject> FindAll( Expression<Func<TObject, bool>> match )
        {
            return ROAVContext.Set<TObject>( ).Where( match ).ToList( );
        }

        /// <summary>
        /// Find all matching entities while eagerly loading specific entities. Use this method only for read only scenarios.
        /// </summary>
        public ICollection<TObject> FindAll(Expression<Func<TObject, bool>> match, string eagerLoadedEntity)
        {
            // Include after Where still applies, because Include works on the composed IQueryable
            // before ToList runs the query.
            return ROAVContext.Set<TObject>().Where(match).Include(eagerLoadedEntity).ToList();
        }

        /// <summary>
        /// Find all matching entities while eagerly loading specific entities. Use this method only for read only scenarios.
        /// </summary>
        public ICollection<TObject> FindAll(Expression<Func<TObject, bool>> match, params string[] eagerLoadedEntities)
        {
            // As with Find, an empty or null path list returns null rather than an empty
            // collection.
            if (eagerLoadedEntities == null || eagerLoadedEntities.Length == 0) {
                return null;
            }

            DbQuery<TObject> set = (DbQuery<TObject>)ROAVContext.Set<TObject>().Include(eagerLoadedEntities[0]);
            for (int i = 1; i < eagerLoadedEntities.Length; i++) {
                set = set.Include(eagerLoadedEntities[i]);
            }
            return set.Where(match).ToList();
        }


        /// <summary>
        /// Find all matching entities while eagerly loading specific entities. Use this method only for read only scenarios.
        /// </summary>
        public ICollection<TObject> FindAll(Expression<Func<TObject, bool>> match, string eagerLoadedEntity1 ,string eagerLoadedEntity2 )
        {
            return ROAVContext.Set<TObject>().Where(match).Include(eagerLoadedEntity1).Include( eagerLoadedEntity2).ToList( );         
        }

        /// <summary>
        /// Returns all instances of the TObject matching the provided predicate from the store.
        /// </summary>
        /// <param name="match">Predicate to use when matching the TObject</param>
        /// <returns>TObject</returns>
        public async Task<ICollection<TObject>> FindAllAsync( Expression<Func<TObject, bool>> match )
        {
            return await ROAVContext.Set<TObject>( ).Where( match ).ToListAsync( );
        }
        #endregion Find

        #region Add

        /// <summary>
        /// Add a TObject
        /// </summary>
        /// <param name="t">TObject to add</param>
        /// <returns>TObject</returns>
        public TObject Add( TObject t )
        {
            // If the save fails, the entity is removed from the write context again so a later
            // SaveChanges does not retry the insert.
            try
            {
                WOAVContext.Set<TObject>( ).Add( t );
                WOAVContext.SaveChanges( );
            }
            catch ( Exception ex )
            {
                // Remove on an Added entity detaches it rather than marking it Deleted, which
                // undoes the Add above.
                WOAVContext.Set<TObject>( ).Remove( t );
                Common.Utilities.Logger.Error( "Add failed with [{0}]", CAT, ex.ToString() );
                throw;
            }
            return t;
        }

        public void Add( List<TObject> t )
        {
            try
            {
                t.ForEach( item => WOAVContext.Set<TObject>( ).Add( item ) );
                WOAVContext.SaveChanges( );
            }
            catch ( Exception ex )
            {
                // StoreWins on the whole set reloads entities the context already tracks; items
                // still in the Added state from this batch are not rows in the store and are not
                // undone here.
                WOAVContext.ObjectContext( ).Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, WOAVContext.Set<TObject>( ) );
                Common.Utilities.Logger.Error( "Add failed with [{0}]", CAT, ex.ToString() );
                throw;
            }
        }

        #endregion Add

        #region Delete

        /// <summary>
        /// Delete all entities matching the provided match.
        /// </summary>
        /// <param name="match">match</param>
        public void Delete( Expression<Func<TObject, bool>> match, string eagerLoadedEntity )
        {
            try
            {
                // Matching rows are loaded into the write context first, because RemoveRange only
                // works on tracked entities; the include brings in the related entity too.
                var t = WOAVContext.Set<TObject>().Where(match).Include(eagerLoadedEntity).ToList();

                WOAVContext.Set<TObject>().RemoveRange(t);
                WOAVContext.SaveChanges();

                // Refresh the states of all removed EF entries as they may not come back as detached.
                // Done for backward compatibility.
                ObjectContext objectContext = ROAVContext.ObjectContext();
                objectContext.Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, objectContext.ObjectStateManager.GetObjectStateEntries( System.Data.Entity.EntityState.Deleted ) );
            }
            catch ( Exception ex )
            {
                WOAVContext.ObjectContext( ).Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, WOAVContext.Set<TObject>( ) );
                Common.Utilities.Logger.Error( "Delete failed with [{0}]", CAT, ex.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Delete all the provided entities.
        /// </summary>
        public void Delete( IEnumerable<TObject> t)
        {
            try
            {
                WOAVContext.Set<TObject>().RemoveRange(t);
                WOAVContext.SaveChanges();

                // Refresh the states of all removed EF entries as they may not come back as detached.
                // Done for backward compatibility.
                ObjectContext objectContext = ROAVContext.ObjectContext( );
                objectContext.Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, objectContext.ObjectStateManager.GetObjectStateEntries( System.Data.Entity.EntityState.Deleted ) );
            }
            catch ( Exception ex )
            {
                WOAVContext.ObjectContext( ).Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, WOAVContext.Set<TObject>( ) );
                Common.Utilities.Logger.Error( "Delete failed with [{0}]", CAT, ex.ToString() );
                throw;
            }
        }

        /// <summary>
        /// This only acts for Entry or its subclasses; for any other TObject the call does nothing
        /// and reports no error.
        /// </summary>
        public virtual void DeleteOldest( string tableName, int recordsToDelete )
        {
            if ( typeof(TObject) == typeof( Entry ) || typeof(TObject).IsSubclassOf(typeof( Entry ) ) )
            {
                // Rows with the lowest Id are deleted first. For example, with recordsToDelete 100
                // the 100 smallest Ids in the table go. tableName is put straight into the SQL
                // text.
                string _sqlQuery = string.Format("DELETE FROM dbo.{0} WHERE Id IN (SELECT TOP ({1}) Id FROM dbo.{0} ORDER BY Id ASC)", tableName, recordsToDelete);
                ExecuteSqlCommand( _sqlQuery, System.Data.Entity.EntityState.Deleted );
            }
        }

        public virtual void DeleteOlderThan( string tableName, DateTime date )
        {
            if ( typeof(TObject) == typeof( Entry ) || typeof(TObject).IsSubclassOf(typeof( Entry ) ) )
            {
                // The date is formatted as yyyy-MM-dd in the invariant culture, so the time of day
                // is dropped. For example, any time on 2 March gives '…-03-02', and every row
                // before midnight of that day is deleted.
                string _sqlQuery = string.Format("DELETE FROM dbo.{0} WHERE Timestamp < '{1}'", tableName, date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                ExecuteSqlCommand(_sqlQuery, System.Data.Entity.EntityState.Deleted);
            }
        }

        #endregion Delete

        #region & Extensions

        /// <summary>
        /// Add a list of TObject.
        /// </summary>
        public async Task AddAsync( List<TObject> t )
        {
            // Unlike the sync Add, a failed save leaves the items in the Added state in the write
            // context.
            t.ForEach( item => WOAVContext.Set<TObject>( ).Add( item ) );
            await WOAVContext.SaveChangesAsync( );
        }

        /// <summary>
        /// Add a TObject.
        /// </summary>
        /// <param name="t">TObject to add</param>
        /// <returns>TObject</returns>
        public async Task<TObject> AddAsync( TObject t )
        {
            WOAVContext.Set<TObject>().Add( t );
            await WOAVContext.SaveChangesAsync();
            return t;
        }

        /// <summary>
        /// Update the TObject found in the tenant's database with matching keys to the ones in updated. Use this method for write operations only.
        /// </summary>
        /// <param name="updated">Updated values for the TObject.</param>
        /// <param name="key">The id of the TObject to update.</param>
        public TObject Update( TObject updated, int key )
        {
            if ( updated == null )
                return null;

            // The entity is looked up in both contexts before the save, so the read context's copy
            // can be reloaded after the write lands.
            TObject existing = WOAVContext.Set<TObject>().Find( key );
            TObject existingRead = ROAVContext.Set<TObject>().Find( key );
            if ( existing != null )
            {
                // SetValues copies only scalar properties whose names match; navigation properties
                // in updated are ignored.
                WOAVContext.Entry( existing ).CurrentValues.SetValues( updated );
                WOAVContext.SaveChanges( );
            }

            // Refresh the read-only context if the entity already exists.
            if (existingRead != null )
                ROAVContext.Entry( existingRead ).Reload( );

            // null means no row with that key exists; nothing is written in that case.
            return existing;
        }

        public async Task<TObject> UpdateAsync( TObject updated, int key )
        {
            if ( updated == null )
                return null;

            TObject existing = await WOAVContext.Set<TObject>( ).FindAsync( key );
            TObject existingRead = await ROAVContext.Set<TObject>( ).FindAsync( key );
            if ( existing != null )
            {
                WOAVContext.Entry( existing ).CurrentValues.SetValues( updated );
                await WOAVContext.SaveChangesAsync( );
            }

            // Refresh the read-only context if the entity already exists.
            if ( existingRead != null )
                await ROAVContext.Entry( existingRead ).ReloadAsync( );

            return existing;
        }

        /// <summary>
        /// Delete a specific TObject.
        /// </summary>
        /// <param name="t">TObject to delete</param>
        public void Delete( TObject t )
        {
            // t must be attached to the write context; an entity from the read context or a
            // detached one makes Remove throw.
            WOAVContext.Set<TObject>( ).Remove( t );
            WOAVContext.SaveChanges( );
        }

        public async Task<int> DeleteAsync( TObject t )
        {
            WOAVContext.Set<TObject>( ).Remove( t );
            return await WOAVContext.SaveChangesAsync( );
        }

        #region Count

        public int Count()
        {
            return ROAVContext.Set<TObject>().Count();
        }

        public int Count(Func<TObject, bool> predicate )
        {
            // The predicate is a Func and not an Expression, so every row is loaded and counted in
            // memory instead of in SQL.
            return ROAVContext.Set<TObject>( ).Count( predicate );
        }

        public async Task<int> CountAsync( )
        {
            return await ROAVContext.Set<TObject>( ).CountAsync( );
        }

        #endregion //Count

        protected virtual void ExecuteSqlCommand( string sqlQuery, EntityState newState, params object[] parameters )
        {
            int? previousTimeout = WOAVContext.Database.CommandTimeout;
            try
            {
                // The timeout is raised to 600 seconds for the possibly long bulk SQL and is put
                // back in finally, so later queries on this context keep the old value even when
                // the command fails.
                WOAVContext.Database.CommandTimeout = 600;
                WOAVContext.Database.ExecuteSqlCommand( sqlQuery, parameters );

                // Refresh the states of all removed EF entries as they may not come back as detached.
                // Done for backward compatibility.  ObjectStateEntry states are "Or'ed".
                ObjectContext objectContext = WOAVContext.ObjectContext( );
                // Raw SQL bypasses change tracking, so tracked entries in newState are refreshed
                // from the store in both contexts to stay consistent with what the command
                // changed.
                objectContext.Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, objectContext.ObjectStateManager.GetObjectStateEntries( newState ) );

                objectContext = ROAVContext.ObjectContext( );
                objectContext.Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, objectContext.ObjectStateManager.GetObjectStateEntries( newState ) );
            }
            catch ( Exception ex )
            {
                WOAVContext.ObjectContext( ).Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, WOAVContext.Set<TObject>( ) );
                ROAVContext.ObjectContext( ).Refresh( System.Data.Entity.Core.Objects.RefreshMode.StoreWins, ROAVContext.Set<TObject>( ) );
                Common.Utilities.Logger.Error( "ExecuteSqlCommand failed with [{0}]", CAT, ex.ToString() );
                throw;
            }
            finally
            {
                // Restore to previous time out
                WOAVContext.Database.CommandTimeout = previousTimeout;                
            }
        }

        #endregion //& Extensions

        #region Clear

        /// <summary>
        /// Each context is disposed on its own null check, since a subclass may have set only one
        /// of them.
        /// </summary>
        public void Dispose( )
        {
            if ( ROAVContext != null )
                ROAVContext.Dispose( );
            if ( WOAVContext != null )
                WOAVContext.Dispose( );
        }

        #endregion Clear
    }
}
