/*
 * Writable context for the patch principal database. Constructors register a migrate-to-latest
 * initializer that uses the supplied connection. SaveChanges refreshes Timestamp on changed Entry
 * entities before the base save.
 */
namespace LANDETRO.SEP.Store.Repo.Context.PatchManagement
{
    using LANDETRO.SEP.Store.Repo.Migrations.PatchManagement;
    using System;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Linq;
    using System.Data.Entity.Infrastructure;


    public class PatchPrincipalContext
        : BasePatchManagementDbContext
    {
        /// <summary>
        /// The passed connection stays owned by the caller.
        /// </summary>
        public PatchPrincipalContext(DbConnection connection)
            : base(connection, contextOwnsConnection: false)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<PatchPrincipalContext, PatchManagementPrincipalConfiguration>(true));
        }

        public PatchPrincipalContext(string connString)
            : base(connString)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<PatchPrincipalContext, PatchManagementPrincipalConfiguration>(true));
        }

        public PatchPrincipalContext()
            : base("data source=(localdb)\\v11.0;initial catalog=TestLocalDB;integrated security=True;")
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<PatchPrincipalContext, PatchManagementPrincipalConfiguration>(true));
        }

        public override int SaveChanges()
        {
            // Deleted and unchanged entries are skipped; UtcNow is read once per entry, so rows
            // stamped in one call may differ slightly in time.
            foreach (var entry in this.ChangeTracker.Entries<LANDETRO.SEP.Store.Base.Entry>()
                .Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
            {
                entry.Entity.Timestamp = DateTime.UtcNow;
            }

            // Returns the base count of state entries written.
            return base.SaveChanges();
        }
    }
}
