namespace LANDETRO.SEP.Store.Repo.Migrations.Notifications
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class ChangedDateTimeColumnsToDateTime2 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(ChangedDateTimeColumnsToDateTime2));
        
        string IMigrationMetadata.Id
        {
            get { return "201708131512374_ChangedDateTimeColumnsToDateTime2"; }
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
            AlterColumn("dbo.NotificationDetails", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
            AlterColumn("dbo.Notifications", "Timestamp", c => c.DateTime(nullable: false, precision: 7, storeType: "datetime2"));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Notifications", "Timestamp", c => c.DateTime(nullable: false));
            AlterColumn("dbo.NotificationDetails", "Timestamp", c => c.DateTime(nullable: false));
        }
    }
}
