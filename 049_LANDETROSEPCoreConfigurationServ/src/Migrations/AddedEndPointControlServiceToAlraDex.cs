/*
 * Moves the configuration database forward by running one stored SQL script, and back by removing
 * the endpoint-control tables and the columns, keys and indexes named in Down. EF6 calls Up when
 * the database is migrated past this migration and Down when it is migrated to a target before it,
 * and the migration id and stored model come from the designer half of this partial class. Down
 * works in dependency order: constraints first, then their indexes, then columns on existing
 * tables, then whole tables.
 */
using System.Data.Entity.Migrations;
using LANDETRO.SEP.Core.ConfigurationService.Dal.ConfigurationUpgrade;
using LANDETRO.SEP.Core.ConfigurationService.Dal.Properties;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Migrations
{
    public partial class AddedEndPointControlServiceToAlraDex : DbMigration
    {
        public override void Up()
        {
            // The whole forward change lives in the resource string, so editing the script changes
            // Up without touching this code, while Down is written separately and has to be kept
            // in step with the script by hand.
            Sql(Properties.Resources.CsDbContext_AddedEndPointControlServiceToAlraDex_SQLCode);
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.EndPointControlPolicyRules", "EndPointControlProtectionPolicy_Id", "dbo.Policies");
            // DeviceExceptionRows, UserRows and FileTypes each hold two separate keys to the same
            // parent table, one ending in _Id and one in _Id1, and each of the two is dropped on
            // its own.
            DropForeignKey("dbo.DeviceExceptionRows", "EndPointControl_Id1", "dbo.EndPointControls");
            DropForeignKey("dbo.DeviceExceptionRows", "EndPointControl_Id", "dbo.EndPointControls");
            DropForeignKey("dbo.UserRows", "EndPointControlPolicyRule_Id1", "dbo.EndPointControlPolicyRules");
            DropForeignKey("dbo.UserRows", "EndPointControlPolicyRule_Id", "dbo.EndPointControlPolicyRules");
            DropForeignKey("dbo.FileTypes", "EndPointControlPolicyRule_Id1", "dbo.EndPointControlPolicyRules");
            DropForeignKey("dbo.DeviceExceptionRows", "EndPointControlPolicyRule_Id1", "dbo.EndPointControlPolicyRules");
            DropForeignKey("dbo.DeviceExceptionRows", "EndPointControlPolicyRule_Id", "dbo.EndPointControlPolicyRules");
            DropForeignKey("dbo.ContentTemplates", "EndPointControlPolicyRule_Id", "dbo.EndPointControlPolicyRules");
            DropForeignKey("dbo.FileTypes", "EndPointControlPolicyRule_Id", "dbo.EndPointControlPolicyRules");
            DropForeignKey("dbo.Recipients", "EndPointControlPolicyRule_Id", "dbo.EndPointControlPolicyRules");
            DropIndex("dbo.FileTypes", new[] { "EndPointControlPolicyRule_Id1" });
            DropIndex("dbo.FileTypes", new[] { "EndPointControlPolicyRule_Id" });
            DropIndex("dbo.Recipients", new[] { "EndPointControlPolicyRule_Id" });
            DropIndex("dbo.EndPointControlPolicyRules", new[] { "EndPointControlProtectionPolicy_Id" });
            DropIndex("dbo.DeviceExceptionRows", new[] { "EndPointControl_Id1" });
            DropIndex("dbo.DeviceExceptionRows", new[] { "EndPointControl_Id" });
            DropIndex("dbo.DeviceExceptionRows", new[] { "EndPointControlPolicyRule_Id1" });
            DropIndex("dbo.DeviceExceptionRows", new[] { "EndPointControlPolicyRule_Id" });
            DropIndex("dbo.ContentTemplates", new[] { "EndPointControlPolicyRule_Id" });
            DropIndex("dbo.UserRows", new[] { "EndPointControlPolicyRule_Id1" });
            DropIndex("dbo.UserRows", new[] { "EndPointControlPolicyRule_Id" });
            // Only these columns are removed from Recipients, Policies and Devices; those tables
            // themselves stay, since the earlier InitialCreate migration is the one that drops
            // them.
            DropColumn("dbo.Recipients", "EndPointControlPolicyRule_Id");
            DropColumn("dbo.Policies", "PathToUIContentTemplateXml");
            DropColumn("dbo.Policies", "PathToProgramDataContentTemplateXml");
            DropColumn("dbo.Policies", "PathToUIDictionaries");
            DropColumn("dbo.Policies", "PathToProgramDataDictionaries");
            DropColumn("dbo.Devices", "AgentId");
            DropTable("dbo.EndPointControls");
            DropTable("dbo.FileTypes");
            DropTable("dbo.EndPointControlPolicyRules");
            DropTable("dbo.DeviceExceptionRows");
            DropTable("dbo.ContentTemplates");
            DropTable("dbo.UserRows");
        }
    }
}
