/*
 * Widens the Timestamp column of the three antivirus tables from datetime to datetime2(7), and
 * narrows it back on Down; the columns stay non-nullable both ways.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.Antivirus
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    public sealed partial class ChangedDateTimeColumnsToDateTime2 : DbMigration
    {
        public override void Up()
        {
            // datetime2(7) holds 100 ns ticks from year 0001, while datetime starts at 1753, so
            // DateTime.MinValue fits only after this change.
            AlterColumn("dbo.AntivirusDeviceSummaries", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.AntivirusEntries", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.AntivirusMetadatas", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
        }
        
        public override void Down()
        {
            // Narrowing back to datetime rejects values before 1753 and rounds finer fractions.
            AlterColumn("dbo.AntivirusMetadatas", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.AntivirusEntries", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.AntivirusDeviceSummaries", "Timestamp", c => c.DateTime(nullable: false));
        }
    }
}
