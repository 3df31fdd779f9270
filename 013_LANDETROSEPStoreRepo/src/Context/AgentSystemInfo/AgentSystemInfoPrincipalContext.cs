/*
 * The writable context over the agent system info model. Each constructor registers a
 * migrate-to-latest initializer for this type, and SaveChanges stamps the current UTC time on new
 * and changed entries before handing the save to the base context, whose row count it returns.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Data.Common;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo.Migrations.AgentSystemInfo;
namespace LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo
{
    #region AgentSystemInfoPrincipalContext Class
    public class AgentSystemInfoPrincipalContext : BaseAgentSystemInfoDbContext
    {
      #region Constructors
      /// <summary>
      /// Passing false means the caller keeps ownership of the connection and must dispose it.
      /// </summary>
      public AgentSystemInfoPrincipalContext(DbConnection connection)
        : base(connection, false)
      {
        Database.SetInitializer(new MigrateDatabaseToLatestVersion<AgentSystemInfoPrincipalContext, AgentSystemInfoPrincipalConfiguration>(true));

      }
      public AgentSystemInfoPrincipalContext(string connString)
        : base(connString)
      {
        Database.SetInitializer(new MigrateDatabaseToLatestVersion<AgentSystemInfoPrincipalContext, AgentSystemInfoPrincipalConfiguration>(true));

      }

      /// <summary>
      /// This calls the base directly, unlike the mirror's default constructor, so the initializer
      /// is registered once per construction.
      /// </summary>
      public AgentSystemInfoPrincipalContext()
        : base(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
      {
        Database.SetInitializer(new MigrateDatabaseToLatestVersion<AgentSystemInfoPrincipalContext, AgentSystemInfoPrincipalConfiguration>(true));

      }

      #endregion

      #region Overrides

      public override int SaveChanges()
      {
        // Only tracked entities deriving from Entry in the Added or Modified state are stamped.
        // Deleted and unchanged rows keep their stored value, and other entity types are skipped.
        // Each row reads the clock separately, so rows saved together can differ slightly.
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
