/*
 * Changes nine date columns across PatchDescriptions, PatchInfoes and PatchDeviceSummaries from
 * the default DateTime mapping to datetime2 with precision 7, and back again. Nullability is kept
 * in both directions: FoundDate, InstalledDate and FailedDate stay nullable, and the rest stay NOT
 * NULL.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.PatchManagement
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChangedDateTimeColumnsToDateTime2 : DbMigration
    {
        public override void Up()
        {
            // datetime2(7) stores 100 ns ticks and years from 0001, which matches the range of
            // .NET DateTime, so DateTime.MinValue no longer falls outside the column.
            AlterColumn("dbo.PatchDescriptions", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchInfoes", "Date", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchInfoes", "ScanDate", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchInfoes", "FoundDate", c => c.DateTime(precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchInfoes", "InstalledDate", c => c.DateTime(precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchInfoes", "FailedDate", c => c.DateTime(precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchInfoes", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchDeviceSummaries", "Date", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchDeviceSummaries", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
        }
        
        public override void Down()
        {
            // Runs in the reverse order of Up. Converting back to datetime rounds values to about
            // 3 ms, and any stored value before 1753 makes the conversion fail.
            AlterColumn("dbo.PatchDeviceSummaries", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.PatchDeviceSummaries", "Date", c => c.DateTime(nullable: false));
            AlterColumn("dbo.PatchInfoes", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.PatchInfoes", "FailedDate", c => c.DateTime());
            AlterColumn("dbo.PatchInfoes", "InstalledDate", c => c.DateTime());
            AlterColumn("dbo.PatchInfoes", "FoundDate", c => c.DateTime());
            AlterColumn("dbo.PatchInfoes", "ScanDate", c => c.DateTime(nullable: false));
            AlterColumn("dbo.PatchInfoes", "Date", c => c.DateTime(nullable: false));
            AlterColumn("dbo.PatchDescriptions", "Timestamp", c => c.DateTime(nullable: false));
        }
    }
}
