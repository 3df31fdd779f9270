/*
 * Adds the nullable text column RequestedAccess to DeviceAccessAlerts on upgrade.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.EndPointControl
{
    using System;
    using System.Data.Entity.Migrations;
    using System.CodeDom.Compiler;
    
    public sealed partial class RequestedAccessColumnAdded : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DeviceAccessAlerts", "RequestedAccess", c => c.String());
        }
        
        public override void Down()
        {
            // Downgrade removes the column, losing any values stored in it.
            DropColumn("dbo.DeviceAccessAlerts", "RequestedAccess");
        }
    }
}
