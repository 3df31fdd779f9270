/*
 * Migration settings for the agent system info mirror context, with automatic migrations off and
 * the same history key and folder as the principal configuration.
 */
using LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo;
using System.Data.Entity.Migrations;

namespace LANDETRO.SEP.Store.Repo.Migrations.AgentSystemInfo
{
    internal sealed class AgentSystemInfoMirrorConfiguration : DbMigrationsConfiguration<AgentSystemInfoMirrorContext>
    {
        public AgentSystemInfoMirrorConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // History rows are keyed to the base context name, not to this class.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo.BaseAgentSystemInfoDbContext";
            MigrationsDirectory = @"Migrations\AgentSystemInfo";
        }
    }
}
