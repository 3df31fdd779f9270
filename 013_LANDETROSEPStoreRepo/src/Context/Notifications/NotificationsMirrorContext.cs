/*
 * A read-only context over the notifications model. Each constructor registers a migrate-to-latest
 * initializer for this type. Queries run without tracking, and the parameterless SaveChanges
 * discards the save request.
 */
using System.Data.Entity;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using LANDETRO.SEP.Store.Repo.Migrations.Notifications;
namespace LANDETRO.SEP.Store.Repo.Context.Notifications
{		
		#region NotificationsMirrorContext Class
		public class NotificationsMirrorContext : BaseNotificationsDbContext
		{
			#region Constructors

			public NotificationsMirrorContext(string connString) : base(connString)
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<NotificationsMirrorContext, NotificationsMirrorConfiguration>(true));

			}

			/// <summary>
			/// With false, the caller's connection outlives this context.
			/// </summary>
			public NotificationsMirrorContext(DbConnection connection)
				: base(connection, false)
			{
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<NotificationsMirrorContext, NotificationsMirrorConfiguration>(true));
                
			}

            /// <summary>
            /// Unlike the other mirror contexts, this calls the base directly, so the initializer
            /// is registered once here.
            /// </summary>
            public NotificationsMirrorContext()
                : base(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
            {
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<NotificationsMirrorContext, NotificationsMirrorConfiguration>(true));

            }

			#endregion	

		

			#region Public Methods

			/// <summary>
			/// Rows come back detached, so edits made to them are not picked up by the tracker.
			/// </summary>
			public DbQuery<T> GetContextEntries<T>() where T : class
			{
				return Set<T>().AsNoTracking();
			}

		
			#endregion

			#region SaveChanges override

			/// <summary>
			/// This returns -1 without calling the base, so no inserts, updates or deletes are
			/// sent.
			/// </summary>
			public override int SaveChanges()
			{
				return -1;
			}
			#endregion
		}
		#endregion





}
