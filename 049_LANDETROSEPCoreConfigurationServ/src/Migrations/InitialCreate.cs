/*
 * Creates the first configuration schema by running one stored SQL script, and removes it again in
 * Down. Judging by the dropped names, the tables hold devices, groups, policies, roles and
 * permissions, antivirus, patch and settings data. EF6 runs Down only when the database is
 * migrated to a target before this first migration. Down must release each foreign key before the
 * table it points at can go, so it drops constraints, then indexes, then tables.
 */
using System.Data.Entity.Migrations;
using LANDETRO.SEP.Core.ConfigurationService.Dal.Properties;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Migrations
{
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            // The script text comes from the resource string, and its constraint and index names
            // have to follow EF's naming conventions for the calls in Down to find them.
            Sql(Properties.Resources.CsDbContext_InitialCreate_SQLCode);
        }
        
        public override void Down()
        {
            // DropForeignKey builds the constraint name from these three arguments, for example
            // FK_dbo.Recipients_dbo.Settings_Settings_Id here, so a key named any other way in the
            // script makes this call fail.
            DropForeignKey("dbo.Recipients", "Settings_Id", "dbo.Settings");
            DropForeignKey("dbo.Settings", "Schedule_Id", "dbo.Schedules");
            DropForeignKey("dbo.Administrators", "Settings_Id", "dbo.Settings");
            DropForeignKey("dbo.Controllers", "Settings_Id", "dbo.Settings");
            DropForeignKey("dbo.GroupRoleRelations", "RoleAssignment_Id", "dbo.RoleAssignments");
            DropForeignKey("dbo.GroupRoleRelations", "Role_Id", "dbo.Roles");
            DropForeignKey("dbo.PermissionRoles", "Role_Id", "dbo.Roles");
            DropForeignKey("dbo.PermissionRoles", "Permission_Id", "dbo.Permissions");
            DropForeignKey("dbo.GroupRoleRelations", "Group_Id", "dbo.GroupRefs");
            DropForeignKey("dbo.Vendors", "PatchManagementPolicy_Id", "dbo.Policies");
            DropForeignKey("dbo.Applications", "Vendor_Id", "dbo.Vendors");
            // Recipients has four of the keys dropped here: Settings_Id, AntivirusPolicy_Id, and
            // two separate columns to Policies, PatchManagementPolicy_Id and
            // PatchManagementPolicy_Id1.
            DropForeignKey("dbo.Recipients", "PatchManagementPolicy_Id1", "dbo.Policies");
            DropForeignKey("dbo.Recipients", "PatchManagementPolicy_Id", "dbo.Policies");
            DropForeignKey("dbo.Policies", "Schedule_Id", "dbo.Schedules");
            DropForeignKey("dbo.ThreatDetections", "AntivirusPolicy_Id", "dbo.Policies");
            DropForeignKey("dbo.AntivirusSchedules", "AntivirusPolicy_Id", "dbo.Policies");
            DropForeignKey("dbo.CustomExclusionEntries", "AntivirusPolicy_Id", "dbo.Policies");
            DropForeignKey("dbo.Recipients", "AntivirusPolicy_Id", "dbo.Policies");
            DropForeignKey("dbo.PolicyGroupPolicyRelations", "GroupPolicyRelation_Id", "dbo.GroupPolicyRelation");
            DropForeignKey("dbo.PolicyGroupPolicyRelations", "Policy_Id", "dbo.Policies");
            // GroupPolicyRelation is singular and its key column is GroupId with no underscore,
            // unlike the other names; these names are used exactly as they stand in the schema.
            DropForeignKey("dbo.GroupPolicyRelation", "GroupId", "dbo.Groups");
            DropForeignKey("dbo.PatchApprovals", "Group_Id", "dbo.Groups");
            DropForeignKey("dbo.ServiceStatus", "Device_Id", "dbo.Devices");
            DropForeignKey("dbo.PatchApprovals", "Device_Id", "dbo.Devices");
            DropForeignKey("dbo.AntivirusExclusionEntries", "Device_Id", "dbo.Devices");
            DropForeignKey("dbo.GlobalExclusionEntries", "Antivirus_Id", "dbo.Antivirus");
            DropForeignKey("dbo.AntivirusSchedules", "Schedule_Id", "dbo.Schedules");
            // DropIndex names the index IX_ plus the column names, for example IX_Role_Id on
            // PermissionRoles; indexes are removed after the keys that used them and before their
            // tables.
            DropIndex("dbo.PermissionRoles", new[] { "Role_Id" });
            DropIndex("dbo.PermissionRoles", new[] { "Permission_Id" });
            DropIndex("dbo.PolicyGroupPolicyRelations", new[] { "GroupPolicyRelation_Id" });
            DropIndex("dbo.PolicyGroupPolicyRelations", new[] { "Policy_Id" });
            DropIndex("dbo.Controllers", new[] { "Settings_Id" });
            DropIndex("dbo.Settings", new[] { "Schedule_Id" });
            DropIndex("dbo.Administrators", new[] { "Settings_Id" });
            DropIndex("dbo.GroupRoleRelations", new[] { "RoleAssignment_Id" });
            DropIndex("dbo.GroupRoleRelations", new[] { "Role_Id" });
            DropIndex("dbo.GroupRoleRelations", new[] { "Group_Id" });
            DropIndex("dbo.Vendors", new[] { "PatchManagementPolicy_Id" });
            DropIndex("dbo.ThreatDetections", new[] { "AntivirusPolicy_Id" });
            DropIndex("dbo.Recipients", new[] { "Settings_Id" });
            DropIndex("dbo.Recipients", new[] { "PatchManagementPolicy_Id1" });
            DropIndex("dbo.Recipients", new[] { "PatchManagementPolicy_Id" });
            DropIndex("dbo.Recipients", new[] { "AntivirusPolicy_Id" });
            DropIndex("dbo.Policies", new[] { "Schedule_Id" });
            DropIndex("dbo.GroupPolicyRelation", new[] { "GroupId" });
            DropIndex("dbo.ServiceStatus", new[] { "Device_Id" });
            DropIndex("dbo.PatchApprovals", new[] { "Group_Id" });
            DropIndex("dbo.PatchApprovals", new[] { "Device_Id" });
            DropIndex("dbo.AntivirusExclusionEntries", new[] { "Device_Id" });
            DropIndex("dbo.CustomExclusionEntries", new[] { "AntivirusPolicy_Id" });
            DropIndex("dbo.Applications", new[] { "Vendor_Id" });
            DropIndex("dbo.GlobalExclusionEntries", new[] { "Antivirus_Id" });
            DropIndex("dbo.AntivirusSchedules", new[] { "AntivirusPolicy_Id" });
            DropIndex("dbo.AntivirusSchedules", new[] { "Schedule_Id" });
            // Because the keys above are already gone, a table can be dropped before the tables
            // that pointed at it, as Roles is before GroupRoleRelations and Schedules before
            // AntivirusSchedules.
            DropTable("dbo.PermissionRoles");
            DropTable("dbo.PolicyGroupPolicyRelations");
            DropTable("dbo.Controllers");
            DropTable("dbo.Settings");
            DropTable("dbo.Administrators");
            DropTable("dbo.RoleAssignments");
            DropTable("dbo.Permissions");
            DropTable("dbo.Roles");
            DropTable("dbo.GroupRefs");
            DropTable("dbo.GroupRoleRelations");
            DropTable("dbo.Vendors");
            DropTable("dbo.ThreatDetections");
            DropTable("dbo.Recipients");
            DropTable("dbo.Policies");
            DropTable("dbo.Groups");
            DropTable("dbo.GroupPolicyRelation");
            DropTable("dbo.ServiceStatus");
            DropTable("dbo.PatchApprovals");
            DropTable("dbo.Devices");
            DropTable("dbo.AntivirusExclusionEntries");
            DropTable("dbo.CustomExclusionEntries");
            DropTable("dbo.Applications");
            DropTable("dbo.GlobalExclusionEntries");
            DropTable("dbo.Antivirus");
            DropTable("dbo.Schedules");
            DropTable("dbo.AntivirusSchedules");
        }
    }
}
