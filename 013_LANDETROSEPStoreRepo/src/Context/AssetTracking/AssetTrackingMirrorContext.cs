/*
 * A read-only context over the asset tracking model. Each constructor registers a
 * migrate-to-latest initializer for this type. Reads are untracked, and the parameterless
 * SaveChanges never reaches the database.
 */
using System.Data.Entity;
using System.Data.Common;
using LANDETRO.SEP.Store.Repo.Migrations.AssetTracking;
using System.Data.Entity.Infrastructure;
using LANDETRO.SEP.Store.Base;
namespace LANDETRO.SEP.Store.Repo.Context.AssetTracking
{
		#region AssetTrackingMirrorContext Class
		public class AssetTrackingMirrorContext : BaseAssetTrackingDbContext
		{
			#region Constructors
            /// <summary>
            /// False keeps ownership of the connection with the caller.
            /// </summary>
            public AssetTrackingMirrorContext(DbConnection connection)
				: base(connection, false)
			{
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<AssetTrackingMirrorContext, AssetTrackingMirrorConfiguration>(true));

			}
			public AssetTrackingMirrorContext(string connString) : base(connString)
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AssetTrackingMirrorContext, AssetTrackingMirrorConfiguration>(true));

			}

			/// <summary>
			/// Chaining to the string constructor registers the initializer there, and the body
			/// registers it again.
			/// </summary>
			public AssetTrackingMirrorContext()
				: this(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AssetTrackingMirrorContext, AssetTrackingMirrorConfiguration>(true));

			}

			#endregion	

		

			#region Public Methods

			/// <summary>
			/// Entities returned by this query are not tracked, so modifying them has no effect on
			/// any later save.
			/// </summary>
			public DbQuery<T> GetContextEntries<T>() where T : class
			{
				return Set<T>().AsNoTracking();
			}

		
			#endregion

			#region SaveChanges override

			/// <summary>
			/// This returns -1 and skips the base call, so pending changes remain unsaved.
			/// </summary>
			public override int SaveChanges()
			{
				return -1;
			}
			#endregion
		}
		#endregion





}
