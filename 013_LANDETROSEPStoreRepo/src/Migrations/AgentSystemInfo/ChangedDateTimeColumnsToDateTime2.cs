using LANDETRO.SEP.Store.Repo.Context.AgentSystemInfo;
using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace LANDETRO.SEP.Store.Repo.Migrations.AgentSystemInfo
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class ChangedDateTimeColumnsToDateTime2 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(ChangedDateTimeColumnsToDateTime2));

        string IMigrationMetadata.Id
        {
            get { return "201708131446571_ChangedDateTimeColumnsToDateTime2"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AlterColumn("dbo.AgentSystemInfo", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.LogicalDisks", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.NetworkAdapterConfigurations", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.IpAddresses", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PhysicalMemories", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.Processors", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.UserProfiles", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.UserProfiles", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.Processors", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.PhysicalMemories", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.IpAddresses", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.NetworkAdapterConfigurations", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.LogicalDisks", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.AgentSystemInfo", "Timestamp", c => c.DateTime(nullable: false));
        }
    }
}
