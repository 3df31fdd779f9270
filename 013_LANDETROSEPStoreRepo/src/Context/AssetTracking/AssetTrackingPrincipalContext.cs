/*
 * The writable context over the asset tracking model. Each constructor registers a
 * migrate-to-latest initializer for this type. SaveChanges sets a UTC timestamp on new and changed
 * Entry rows and then returns the base save's count.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Data.Common;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Migrations.AssetTracking;
namespace LANDETRO.SEP.Store.Repo.Context.AssetTracking
{
		#region AssetTrackingPrincipalContext Class
		public class AssetTrackingPrincipalContext : BaseAssetTrackingDbContext
		{
			#region Constructors
            /// <summary>
            /// Passing false means disposing the context does not dispose the caller's connection.
            /// </summary>
            public AssetTrackingPrincipalContext(DbConnection connection)
				: base(connection, false)
			{
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<AssetTrackingPrincipalContext, AssetTrackingPrincipalConfiguration>(true));

			}
			public AssetTrackingPrincipalContext(string connString) : base(connString)
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AssetTrackingPrincipalContext, AssetTrackingPrincipalConfiguration>(true));

			}

			/// <summary>
			/// This calls the base directly with a fixed local database connection, so the
			/// initializer is registered once.
			/// </summary>
			public AssetTrackingPrincipalContext()
				: base(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AssetTrackingPrincipalContext, AssetTrackingPrincipalConfiguration>(true));

			}

			#endregion	

			#region Overrides

			public override int SaveChanges()
			{
				// Stamping covers only tracked Entry-derived rows in the Added or Modified state.
				// Each row reads the clock on its own, so one save can produce several slightly
				// different times.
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
