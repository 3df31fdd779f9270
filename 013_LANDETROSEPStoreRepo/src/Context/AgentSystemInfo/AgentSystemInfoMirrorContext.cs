/*
 * A read-only context over the agent system info model. Tables and mapping come from the base
 * class, and each constructor registers a migrate-to-latest initializer for this type. Queries run
 * untracked, and the parameterless SaveChanges sends nothing to the database.
 */
using System.Data.Entity;
using System.Data.Common;
using LANDETRO.SEP.Store.Repo.Migrations.AgentSystemInfo;
using System.Data.Entity.Infrastructure;
using LANDETRO.SEP.Store.Base;
namespace LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo
{
    #region AgentSystemInfoMirrorContext Class
    public class AgentSystemInfoMirrorContext : BaseAgentSystemInfoDbContext
    {
      #region Constructors
      /// <summary>
      /// Passing false leaves the connection with the caller, so disposing this context does not
      /// dispose it.
      /// </summary>
      public AgentSystemInfoMirrorContext(DbConnection connection)
        : base(connection, false)
      {
        Database.SetInitializer(new MigrateDatabaseToLatestVersion<AgentSystemInfoMirrorContext, AgentSystemInfoMirrorConfiguration>(true));

      }
      public AgentSystemInfoMirrorContext(string connString)
        : base(connString)
      {
        Database.SetInitializer(new MigrateDatabaseToLatestVersion<AgentSystemInfoMirrorContext, AgentSystemInfoMirrorConfiguration>(true));

      }

      /// <summary>
      /// This chains to the string constructor, so the initializer is registered there and then
      /// again here, with a fixed local database connection.
      /// </summary>
      public AgentSystemInfoMirrorContext()
        : this(@"data source=(localdb)\v11.0;initial catalog=TestLocalDB;integrated security=True;")
      {
        Database.SetInitializer(new MigrateDatabaseToLatestVersion<AgentSystemInfoMirrorContext, AgentSystemInfoMirrorConfiguration>(true));

      }

      #endregion



      #region Public Methods

      /// <summary>
      /// Rows read this way are not attached to the change tracker, so edits to them are never
      /// detected.
      /// </summary>
      public DbQuery<T> GetContextEntries<T>() where T : class
      {
        return Set<T>().AsNoTracking();
      }


      #endregion

      #region SaveChanges override

      /// <summary>
      /// This returns -1 without calling the base, so added or changed entities stay pending and no
      /// SQL is issued.
      /// </summary>
      public override int SaveChanges()
      {
        return -1;
      }
      #endregion
    }
    #endregion





}
