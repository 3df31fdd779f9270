/*
 * Read-only context over the patch mirror database, built on the shared patch model. Each
 * constructor installs an initializer that migrates the schema to the latest version through this
 * context's connection. Reads go through GetContextEntries, which skips change tracking, and
 * SaveChanges persists nothing.
 */
namespace LANDETRO.SEP.Store.Repo.Context.PatchManagement
{
    using LANDETRO.SEP.Store.Repo.Migrations.PatchManagement;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    /// <summary>
    /// Connects to PatchMirror db.
    /// </summary>
    public class PatchMirrorContext
        : BasePatchManagementDbContext
    {
        public PatchMirrorContext(DbConnection connection)
            : base(connection, contextOwnsConnection: false)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<PatchMirrorContext, PatchManagementMirrorConfiguration>(true));
        }

        public PatchMirrorContext(string connString)
            : base(connString)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<PatchMirrorContext, PatchManagementMirrorConfiguration>(true));
        }

        public PatchMirrorContext()
            : this("data source=(localdb)\\v11.0;initial catalog=TestLocalDB;integrated security=True;")
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<PatchMirrorContext, PatchManagementMirrorConfiguration>(true));
        }

        /// <summary>
        /// Returns a no tracking query for the table related to <paramref name="T"/>
        /// </summary>
        /// <typeparam name="T">Table identifier</typeparam>
        /// <returns></returns>
        public DbQuery<T> GetContextEntries<T>()
            where T : class
        {
            // Untracked results are not held by the change tracker, so edits made to them are
            // never detected.
            return this.Set<T>().AsNoTracking();
        }

        public override int SaveChanges()
        {
            // Returns -1 without calling the base method, so nothing is written and no validation
            // runs.
            return -1;
        }
    }
}
