/*
 * This is the shared base for the agent system info contexts. It declares the seven entity sets
 * both derived contexts expose and passes connection details straight to DbContext. It also
 * supplies the model setup they inherit, which adds the SQL column type convention only when the
 * connection is a SqlConnection.
 */
using System.Data.Entity;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base;
using Data = LANDETRO.SEP.Store.Base.Data;
namespace LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo
{
    #region BaseAgentSystemInfoDbContext Class
    public abstract class BaseAgentSystemInfoDbContext : DbContext
    {
        #region Constructors

        /// <summary>
        /// The flag decides whether disposing the context also disposes the supplied connection.
        /// </summary>
        public BaseAgentSystemInfoDbContext(System.Data.Common.DbConnection connection, bool contextOwnsConnection)
          : base(connection, contextOwnsConnection)
        {
        }

        /// <summary>
        /// DbContext accepts either a connection string or a connection string name here.
        /// </summary>
        public BaseAgentSystemInfoDbContext(string connectionString)
          : base(connectionString)
        {

        }

        #endregion

        #region Entity Sets

        /// <summary>
        /// DbContext assigns public settable set properties like these on construction, so none of
        /// them is set here.
        /// </summary>
        public virtual DbSet<Data.AgentSystemInfo> AgentSystemInfoes { get; set; }

        public virtual DbSet<Data.IpAddress> IpAddresses { get; set; }

        public virtual DbSet<Data.LogicalDisk> LogicalDisks { get; set; }

        public virtual DbSet<Data.NetworkAdapterConfiguration> NetworkAdapterConfigurations { get; set; }

        public virtual DbSet<Data.PhysicalMemory> PhysicalMemories { get; set; }

        public virtual DbSet<Data.Processor> Processors { get; set; }

        public virtual DbSet<Data.UserProfile> UserProfiles { get; set; }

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
