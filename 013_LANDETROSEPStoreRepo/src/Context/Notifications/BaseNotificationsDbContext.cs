/*
 * This is the shared base for the notification contexts. It declares the Notification and
 * NotificationDetails sets, and on a SqlConnection it adds the SQL column type convention. It maps
 * each detail row as a required child of one notification, and deleting a notification cascades to
 * its details.
 */
using System.Data.Entity;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base;
namespace LANDETRO.SEP.Store.Repo.Context.Notifications
{
		#region BaseNotificationsDbContext Class
		public abstract class BaseNotificationsDbContext : DbContext
		{
			#region Constructors

			/// <summary>
			/// contextOwnsConnection is passed through unchanged and controls whether disposal
			/// closes the supplied connection.
			/// </summary>
			public BaseNotificationsDbContext(System.Data.Common.DbConnection connection, bool contextOwnsConnection)
				: base(connection, contextOwnsConnection)
			{
				
			}

			public BaseNotificationsDbContext(string connectionString)
				: base(connectionString)
			{

			}

			#endregion

			#region Entity Sets

			/// <summary>
			/// DbContext assigns these set properties on construction, so neither needs an
			/// initializer.
			/// </summary>
			public virtual DbSet<Base.NotificationDetails> NotificationDetails
			{
				get;
				set;

			}

			public virtual DbSet<Base.Notification> Notifications
			{
				get;
				set;

			}
			#endregion	


			#region OnCreate Implementation		
			/// <summary>
			/// Model configuration shared with the derived contexts
			/// </summary>
			/// <param name="modelBuilder"></param>
			protected override void OnModelCreating(DbModelBuilder modelBuilder)
			{
				//Sets the convention
				if (Database.Connection is System.Data.SqlClient.SqlConnection)
					modelBuilder.Conventions.Add(new Base.SqlColumnTypeAttributeConvention());



                // Each NotificationDetails must reference a Notification through NotificationId
                // and appears in that notification's Owners collection. WillCascadeOnDelete means
                // deleting a Notification also removes its details rows, so they do not have to be
                // deleted first.
                modelBuilder.Entity<Base.NotificationDetails>()
                            .HasRequired(nd => nd.Notification)
                            .WithMany(n => n.Owners)
                            .HasForeignKey(nd => nd.NotificationId)
                            .WillCascadeOnDelete();
            }	
			#endregion
		}
		#endregion





}
