/*
 * This is the shared base for the antivirus contexts. It declares three entity sets and forwards
 * connection arguments to DbContext. Its model setup adds the SQL column type convention only on a
 * SqlConnection.
 */
using System.Data.Entity;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base;
using Data = LANDETRO.SEP.Store.Base.Data;
namespace LANDETRO.SEP.Store.Repo.Context.Antivirus
{
		#region BaseAntivirusDbContext Class
		public abstract class BaseAntivirusDbContext : DbContext
		{
			#region Constructors

			/// <summary>
			/// contextOwnsConnection set to true makes disposal of the context also dispose the
			/// connection.
			/// </summary>
			public BaseAntivirusDbContext(System.Data.Common.DbConnection connection, bool contextOwnsConnection)
				: base(connection, contextOwnsConnection)
			{
			}

			public BaseAntivirusDbContext(string connectionString)
				: base(connectionString)
			{

			}

			#endregion

						#region Entity Sets

		/// <summary>
		/// The first two set types resolve from the Base namespace, and AntivirusMetadata resolves
		/// through the Data alias. DbContext fills all three on construction.
		/// </summary>
		public virtual DbSet<AntivirusDeviceSummary> AntivirusDeviceSummaries { get; set; }

		public virtual DbSet<AntivirusEntry> AntivirusEntries { get; set; }

		public virtual DbSet<Data.AntivirusMetadata> AntivirusMetadatas { get; set; }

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
					modelBuilder.Conventions.Add(new SqlColumnTypeAttributeConvention());
			}	
			#endregion
		}
		#endregion





}
