/*
 * Migration settings for the agent system info principal context; automatic migrations are off, so
 * every schema change needs an explicit migration class.
 */
using System.Data.Entity.Migrations;
using LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo;

namespace LANDETRO.SEP.Store.Repo.Migrations.AgentSystemInfo
{
    internal sealed class AgentSystemInfoPrincipalConfiguration : DbMigrationsConfiguration<AgentSystemInfoPrincipalContext>
    {
        public AgentSystemInfoPrincipalConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo.BaseAgentSystemInfoDbContext";
            // Same folder as the mirror configuration, so both contexts apply one migration set.
            MigrationsDirectory = @"Migrations\AgentSystemInfo";
        }
    }
}
