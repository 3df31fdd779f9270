/*
 * Creates the patch-management schema by running one SQL script kept in the project resources, and
 * removes it by dropping the foreign key and indexes before the three tables.
 */
using System;
using System.Data.Entity.Migrations;
using LANDETRO.SEP.Store.Repo.Properties;

namespace LANDETRO.SEP.Store.Repo.Migrations.PatchManagement
{
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            String str = Properties.Resources.PatchPrincipalContext_InitialCreate_SQLCode;
            Sql(str);
        }
        
        public override void Down()
        {
            // Dropping the foreign key first means PatchInfoes can be dropped before
            // PatchDescriptions without the reference blocking it.
            DropForeignKey("dbo.PatchDescriptions", "PatchInfo_Id", "dbo.PatchInfoes");
            DropIndex("dbo.PatchInfoes", new[] { "Status" });
            DropIndex("dbo.PatchInfoes", new[] { "Hash" });
            DropIndex("dbo.PatchDescriptions", new[] { "PatchInfo_Id" });
            DropTable("dbo.PatchDeviceSummaries");
            DropTable("dbo.PatchInfoes");
            DropTable("dbo.PatchDescriptions");
        }
    }
}
