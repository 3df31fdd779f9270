/*
 * Migration for the agent system information schema. Up runs one SQL script taken from the
 * project's resources. Down removes the schema in dependency order: foreign keys first, then their
 * indexes, then the tables.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.AgentSystemInfo
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    public sealed partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            // The whole Up schema lives in this resource string, so changing what gets created
            // means editing the resource, not this method.
            string lcSQLCode = Properties.Resources.AgentSystemInfoPrincipalContext_InitialCreate_SQLCode;
            Sql(lcSQLCode);
        }
        
        public override void Down()
        {
            // Constraints go first because SQL Server will not drop a table that a foreign key
            // still references.
            DropForeignKey("dbo.UserProfiles", "AgentSystemInfoId", "dbo.AgentSystemInfo");
            DropForeignKey("dbo.Processors", "AgentSystemInfoId", "dbo.AgentSystemInfo");
            DropForeignKey("dbo.PhysicalMemories", "AgentSystemInfoId", "dbo.AgentSystemInfo");
            DropForeignKey("dbo.NetworkAdapterConfigurations", "AgentSystemInfoId", "dbo.AgentSystemInfo");
            DropForeignKey("dbo.IpAddresses", "NetworkAdapterConfigurationId", "dbo.NetworkAdapterConfigurations");
            DropForeignKey("dbo.LogicalDisks", "AgentSystemInfoId", "dbo.AgentSystemInfo");
            DropIndex("dbo.UserProfiles", new[] { "AgentSystemInfoId" });
            DropIndex("dbo.Processors", new[] { "AgentSystemInfoId" });
            DropIndex("dbo.PhysicalMemories", new[] { "AgentSystemInfoId" });
            DropIndex("dbo.IpAddresses", new[] { "NetworkAdapterConfigurationId" });
            DropIndex("dbo.NetworkAdapterConfigurations", new[] { "AgentSystemInfoId" });
            DropIndex("dbo.LogicalDisks", new[] { "AgentSystemInfoId" });
            DropTable("dbo.UserProfiles");
            DropTable("dbo.Processors");
            DropTable("dbo.PhysicalMemories");
            // IpAddresses references NetworkAdapterConfigurations, so it is dropped first;
            // AgentSystemInfo, referenced by all the others, goes last.
            DropTable("dbo.IpAddresses");
            DropTable("dbo.NetworkAdapterConfigurations");
            DropTable("dbo.LogicalDisks");
            DropTable("dbo.AgentSystemInfo");
        }
    }
}
