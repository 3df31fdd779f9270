/*
 * Shared Entity Framework model for the endpoint control stores, exposing the two alert tables
 * that both concrete contexts map. Derived contexts choose their connection source through one of
 * the two constructors.
 */
namespace LANDETRO.SEP.Store.Repo.Context.EndPointControl
{
    using LANDETRO.SEP.Store.Base;
    using LANDETRO.SEP.Store.Base.Data.EndpointControl;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.SqlClient;

    /// <summary>
    /// Common data model.
    /// </summary>
    public abstract class BaseEndPointControlDbContext
        : DbContext
    {
        public BaseEndPointControlDbContext(DbConnection connection, bool contextOwnsConnection)
            : base(connection, contextOwnsConnection)
        {
        }

        public BaseEndPointControlDbContext(string connectionString)
            : base(connectionString)
        {
        }

        public virtual DbSet<EndPointControlAlert> EndPointControlAlerts { get; set; }

        public virtual DbSet<DeviceAccessAlert> DeviceAccessAlerts { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The column-type convention is registered only when the live connection is SQL
            // Server, so other providers build the model without it.
            if (Database.Connection is SqlConnection)
            {
                modelBuilder.Conventions.Add<SqlColumnTypeAttributeConvention>();
            }
        }
    }
}
