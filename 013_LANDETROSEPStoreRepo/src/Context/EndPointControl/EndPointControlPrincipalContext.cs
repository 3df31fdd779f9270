/*
 * Writable context for the endpoint control principal database. Every constructor registers a
 * migrate-to-latest initializer bound to the connection it was given. SaveChanges stamps changed
 * rows with the current UTC time before persisting them.
 */
namespace LANDETRO.SEP.Store.Repo.Context.EndPointControl
{
    using LANDETRO.SEP.Store.Repo.Migrations.EndPointControl;
    using System;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Linq;
    using System.Data.Entity.Infrastructure;


    public class EndPointControlPrincipalContext
        : BaseEndPointControlDbContext
    {
        public EndPointControlPrincipalContext(DbConnection connection)
            : base(connection, contextOwnsConnection: false)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<EndPointControlPrincipalContext, EndPointControlPrincipalConfiguration>(true));
        }

        public EndPointControlPrincipalContext(string connString)
            : base(connString)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<EndPointControlPrincipalContext, EndPointControlPrincipalConfiguration>(true));
        }

        /// <summary>
        /// Unlike the mirror context, this calls the base constructor directly with the fixed
        /// LocalDB catalog.
        /// </summary>
        public EndPointControlPrincipalContext()
            : base("data source=(localdb)\\v11.0;initial catalog=TestLocalDB;integrated security=True;")
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<EndPointControlPrincipalContext, EndPointControlPrincipalConfiguration>(true));
        }

        public override int SaveChanges()
        {
            // Only tracked entities of type Entry in the Added or Modified state get a new
            // Timestamp; deleted entries, unchanged entries and other entity types keep theirs.
            foreach (var entry in this.ChangeTracker.Entries<LANDETRO.SEP.Store.Base.Entry>()
                .Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
            {
                entry.Entity.Timestamp = DateTime.UtcNow;
            }

            return base.SaveChanges();
        }
    }
}
