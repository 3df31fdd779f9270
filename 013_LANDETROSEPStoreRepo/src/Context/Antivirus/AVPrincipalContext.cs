/*
 * The writable context over the antivirus model. Each constructor registers a migrate-to-latest
 * initializer for this type. SaveChanges stamps the current UTC time on every added or modified
 * Entry before the base save runs.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Data.Common;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Migrations.Antivirus;
namespace LANDETRO.SEP.Store.Repo.Context.Antivirus
{
		#region AVPrincipalContext Class
		public class AVPrincipalContext : BaseAntivirusDbContext
		{
			#region Constructors
            /// <summary>
            /// The caller owns the connection, because false stops the context from disposing it.
            /// </summary>
            public AVPrincipalContext(DbConnection connection)
				: base(connection, false)
			{
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<AVPrincipalContext, AntivirusPrincipalConfiguration>(true));

			}
			public AVPrincipalContext(string connString) : base(connString)
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AVPrincipalContext, AntivirusPrincipalConfiguration>(true));

			}

			/// <summary>
			/// This goes straight to the base with a fixed local database connection and registers
			/// the initializer once.
			/// </summary>
			public AVPrincipalContext()
				: base(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AVPrincipalContext, AntivirusPrincipalConfiguration>(true));

			}

			#endregion	

			#region Overrides

			public override int SaveChanges()
			{
				// Rows that are deleted, unchanged, or not derived from Entry keep their
				// timestamp. Each stamped row gets its own reading of the clock.
				foreach (var e in ChangeTracker.Entries<Store.Base.Entry>().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
        {
					e.Entity.Timestamp = DateTime.UtcNow;
        }
        return base.SaveChanges();
      }
     

		
			#endregion
		}
		#endregion





}
