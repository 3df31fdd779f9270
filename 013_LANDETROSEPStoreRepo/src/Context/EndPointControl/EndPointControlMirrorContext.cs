/*
 * Read-only context over the endpoint control mirror database. Each constructor registers an
 * initializer that migrates the schema to the latest version using this context's own connection.
 * Reads go through GetContextEntries, which returns untracked results. SaveChanges is overridden
 * to write nothing, so changes made through this context never reach the database.
 */
namespace LANDETRO.SEP.Store.Repo.Context.EndPointControl
{
    using Store.Repo.Context.EndPointControl;
    using Store.Repo.Migrations.EndPointControl;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    /// <summary>
    /// Connects to EndPointControlMirror db.
    /// </summary>
    public class EndPointControlMirrorContext
        : BaseEndPointControlDbContext
    {
        /// <summary>
        /// The caller keeps ownership of the connection, so disposing this context leaves it open.
        /// </summary>
        public EndPointControlMirrorContext(DbConnection connection)
            : base(connection, contextOwnsConnection: false)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<EndPointControlMirrorContext, EndPointControlMirrorConfiguration>(true));
        }

        public EndPointControlMirrorContext(string connString)
            : base(connString)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<EndPointControlMirrorContext, EndPointControlMirrorConfiguration>(true));
        }

        /// <summary>
        /// Falls back to a fixed LocalDB catalog; the chained string constructor has already set
        /// the same initializer.
        /// </summary>
        public EndPointControlMirrorContext()
            : this("data source=(localdb)\\v11.0;initial catalog=TestLocalDB;integrated security=True;")
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<EndPointControlMirrorContext, EndPointControlMirrorConfiguration>(true));
        }

        /// <summary>
        /// Returns a no tracking query for the table related to <paramref name="T"/>
        /// </summary>
        /// <typeparam name="T">Table identifier</typeparam>
        /// <returns></returns>
        public DbQuery<T> GetContextEntries<T>()
            where T : class
        {
            return this.Set<T>().AsNoTracking();
        }

        public override int SaveChanges()
        {
            return -1;
        }
    }
}
