/*
 * Shared model for the patch management stores, mapping patch records, their descriptions and
 * per-device summaries. The model-building step also configures how descriptions link to their
 * patch.
 */
namespace LANDETRO.SEP.Store.Repo.Context.PatchManagement
{
    using LANDETRO.SEP.Store.Base;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.SqlClient;

    /// <summary>
    /// Common data model.
    /// </summary>
    public abstract class BasePatchManagementDbContext
        : DbContext
    {
        /// <summary>
        /// contextOwnsConnection decides whether disposing the context also disposes the passed
        /// connection.
        /// </summary>
        public BasePatchManagementDbContext(DbConnection connection, bool contextOwnsConnection)
            : base(connection, contextOwnsConnection)
        {
        }

        public BasePatchManagementDbContext(string connectionString)
            : base(connectionString)
        {
        }

        public virtual DbSet<PatchInfo> PatchInfoes { get; set; }

        public virtual DbSet<PatchDescription> PatchDescriptions { get; set; }

        public virtual DbSet<Store.Base.PatchDeviceSummary> PatchDeviceSummaries { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Applied only on SQL Server connections.
            if (Database.Connection is SqlConnection)
            {
                modelBuilder.Conventions.Add<SqlColumnTypeAttributeConvention>();
            }

            // Each PatchDescription requires a PatchInfo through PatchInfo_Id, and deleting a
            // PatchInfo also deletes all of its descriptions in the database.
            modelBuilder.Entity<PatchDescription>()
                .HasRequired(patchDesc => patchDesc.PatchInfo)
                .WithMany(patch => patch.Descriptions)
                .HasForeignKey(patchDesc => patchDesc.PatchInfo_Id)
                .WillCascadeOnDelete(true); // enable cascade delete
        }
    }
}
