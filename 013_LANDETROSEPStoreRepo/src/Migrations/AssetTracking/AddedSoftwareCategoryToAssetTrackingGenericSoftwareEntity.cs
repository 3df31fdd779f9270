/*
 * Creates the SoftwareCategory table, whose rows may point to one GenericSoftware row through a
 * nullable foreign key. Up builds the table with its key, foreign key and index in one chain, and
 * Down undoes these in reverse order.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.AssetTracking
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedSoftwareCategoryToAssetTrackingGenericSoftwareEntity : DbMigration
    {
        public override void Up()
        {
            // The foreign key column is nullable, so a category can exist with no software, while
            // one software row can be referenced by many categories.
            CreateTable(
                "dbo.SoftwareCategory",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        IsDeleted = c.Boolean(nullable: false),
                        CreatedDate = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        AssetTrackingGenericSoftware_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.GenericSoftware", t => t.AssetTrackingGenericSoftware_Id)
                .Index(t => t.AssetTrackingGenericSoftware_Id);
            
        }
        
        public override void Down()
        {
            // The foreign key is dropped before its index and table, the reverse of the order in
            // which Up created them.
            DropForeignKey("dbo.SoftwareCategory", "AssetTrackingGenericSoftware_Id", "dbo.GenericSoftware");
            DropIndex("dbo.SoftwareCategory", new[] { "AssetTrackingGenericSoftware_Id" });
            DropTable("dbo.SoftwareCategory");
        }
    }
}
