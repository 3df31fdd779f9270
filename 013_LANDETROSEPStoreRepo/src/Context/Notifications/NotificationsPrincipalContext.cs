/*
 * The writable context over the notifications model. Each constructor registers a
 * migrate-to-latest initializer for this type. SaveChanges writes the current UTC time into added
 * and modified Entry rows before the base save runs.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Data.Common;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Migrations.Notifications;
namespace LANDETRO.SEP.Store.Repo.Context.Notifications
{
		#region NotificationsPrincipalContext Class
		public class NotificationsPrincipalContext : BaseNotificationsDbContext
		{
			#region Constructors

			public NotificationsPrincipalContext(string connectionString) : base(connectionString)
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<NotificationsPrincipalContext, NotificationsPrincipalConfiguration>(true));

			}

			/// <summary>
			/// False leaves disposal of the connection to whoever created it.
			/// </summary>
			public NotificationsPrincipalContext(DbConnection connection)
				: base(connection, false)
			{
                Database.SetInitializer(new MigrateDatabaseToLatestVersion<NotificationsPrincipalContext, NotificationsPrincipalConfiguration>(true));

			}

			/// <summary>
			/// This uses a fixed local database connection through the base constructor and
			/// registers the initializer once.
			/// </summary>
			public NotificationsPrincipalContext()
				: base(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
			{
				Database.SetInitializer(new MigrateDatabaseToLatestVersion<NotificationsPrincipalContext, NotificationsPrincipalConfiguration>(true));

			}

			#endregion	

			#region Overrides

			public override int SaveChanges()
			{
				// Rows that are unchanged, deleted, or not derived from Entry are left alone. Each
				// stamped row gets its own clock reading, so times within one save can differ.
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
