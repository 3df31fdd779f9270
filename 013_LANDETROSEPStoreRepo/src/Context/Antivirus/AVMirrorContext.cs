/*
 * A read-only context over the antivirus model. Each constructor registers a migrate-to-latest
 * initializer for this type. Reads go through untracked queries, and the parameterless SaveChanges
 * writes nothing.
 */
using System.Data.Entity;
using System.Data.Common;
using LANDETRO.SEP.Store.Repo.Migrations.Antivirus;
using System.Data.Entity.Infrastructure;
using LANDETRO.SEP.Store.Base;
namespace LANDETRO.SEP.Store.Repo.Context.Antivirus
{
		#region AVMirrorContext Class
		public class AVMirrorContext : BaseAntivirusDbContext
		{
			#region Constructors
            /// <summary>
            /// With false, disposing this context leaves the caller's connection open and
            /// undisposed.
            /// </summary>
            public AVMirrorContext(DbConnection connection) : base(connection, false)
			{
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<AVMirrorContext, AntivirusMirrorConfiguration>(true));
			}

			public AVMirrorContext(string connString) : base(connString)
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AVMirrorContext, AntivirusMirrorConfiguration>(true));

			}


      /// <summary>
      /// This chains to the string constructor, so the initializer is registered twice.
      /// </summary>
      public AVMirrorContext()
        : this(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<AVMirrorContext, AntivirusMirrorConfiguration>(true));

			}

			#endregion	

		

			#region Public Methods

			/// <summary>
			/// Results are not attached, so changes to them are never tracked.
			/// </summary>
			public DbQuery<T> GetContextEntries<T>() where T : class
			{
				return Set<T>().AsNoTracking();
			}

		
			#endregion

			#region SaveChanges override

			/// <summary>
			/// This returns -1 without calling the base, so nothing tracked is ever saved.
			/// </summary>
			public override int SaveChanges()
			{
				return -1;
			}
			#endregion
		}
		#endregion





}
