namespace LANDETRO.SEP.Core.Reporting.Dal.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class InitialCreate : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate));
        
        string IMigrationMetadata.Id
        {
            get { return "201708221220311_InitialCreate"; }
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
            CreateTable(
                "dbo.CustomReportConfigurations",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        AddedOn = c.DateTime(nullable: false),
                        ModifiedOn = c.DateTime(),
                        DeletedOn = c.DateTime(),
                        ModifiedById = c.Int(),
                        LastGeneratedOn = c.DateTime(),
                        DeletedById = c.Int(),
                        DisplayName = c.String(nullable: false, maxLength: 128),
                        ReportConfiguration_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ReportConfigurations", t => t.ReportConfiguration_Id)
                .Index(t => t.ReportConfiguration_Id);
            
            CreateTable(
                "dbo.ReportConfigurations",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        TargetService = c.String(),
                        IntervalStr = c.String(),
                        AssemblyInfo = c.String(),
                        HaveDaily = c.Int(nullable: false),
                        HaveWeekly = c.Int(nullable: false),
                        HaveMonthly = c.Int(nullable: false),
                        IsDailyManual = c.Boolean(nullable: false),
                        IsWeeklyManual = c.Boolean(nullable: false),
                        IsMonthlyManual = c.Boolean(nullable: false),
                        ManualExecutionRange = c.String(),
                        AddedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Emails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        EmailAddress = c.String(),
                        AddedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Owners",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Login = c.String(),
                        AddedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.DailySchedules",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Hour = c.Int(nullable: false),
                        AddedOn = c.DateTime(nullable: false),
                        ModifiedOn = c.DateTime(nullable: false),
                        ReportScheduleConfiguration_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CustomReportConfigurations", t => t.ReportScheduleConfiguration_Id)
                .Index(t => t.ReportScheduleConfiguration_Id);
            
            CreateTable(
                "dbo.GeneratedReports",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        TimeGenerated = c.String(),
                        GenerationDate = c.DateTime(nullable: false),
                        FileFullPath = c.String(),
                        Date = c.DateTime(nullable: false),
                        ReportConfiguration_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ReportConfigurations", t => t.ReportConfiguration_Id)
                .Index(t => t.ReportConfiguration_Id);
            
            CreateTable(
                "dbo.EmailReportConfigurations",
                c => new
                    {
                        Email_Id = c.Int(nullable: false),
                        ReportConfiguration_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.Email_Id, t.ReportConfiguration_Id })
                .ForeignKey("dbo.Emails", t => t.Email_Id, cascadeDelete: true)
                .ForeignKey("dbo.ReportConfigurations", t => t.ReportConfiguration_Id, cascadeDelete: true)
                .Index(t => t.Email_Id)
                .Index(t => t.ReportConfiguration_Id);
            
            CreateTable(
                "dbo.OwnerReportConfigurations",
                c => new
                    {
                        Owner_Id = c.Int(nullable: false),
                        ReportConfiguration_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.Owner_Id, t.ReportConfiguration_Id })
                .ForeignKey("dbo.Owners", t => t.Owner_Id, cascadeDelete: true)
                .ForeignKey("dbo.ReportConfigurations", t => t.ReportConfiguration_Id, cascadeDelete: true)
                .Index(t => t.Owner_Id)
                .Index(t => t.ReportConfiguration_Id);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.GeneratedReports", "ReportConfiguration_Id", "dbo.ReportConfigurations");
            DropForeignKey("dbo.DailySchedules", "ReportScheduleConfiguration_Id", "dbo.CustomReportConfigurations");
            DropForeignKey("dbo.CustomReportConfigurations", "ReportConfiguration_Id", "dbo.ReportConfigurations");
            DropForeignKey("dbo.OwnerReportConfigurations", "ReportConfiguration_Id", "dbo.ReportConfigurations");
            DropForeignKey("dbo.OwnerReportConfigurations", "Owner_Id", "dbo.Owners");
            DropForeignKey("dbo.EmailReportConfigurations", "ReportConfiguration_Id", "dbo.ReportConfigurations");
            DropForeignKey("dbo.EmailReportConfigurations", "Email_Id", "dbo.Emails");
            DropIndex("dbo.OwnerReportConfigurations", new[] { "ReportConfiguration_Id" });
            DropIndex("dbo.OwnerReportConfigurations", new[] { "Owner_Id" });
            DropIndex("dbo.EmailReportConfigurations", new[] { "ReportConfiguration_Id" });
            DropIndex("dbo.EmailReportConfigurations", new[] { "Email_Id" });
            DropIndex("dbo.GeneratedReports", new[] { "ReportConfiguration_Id" });
            DropIndex("dbo.DailySchedules", new[] { "ReportScheduleConfiguration_Id" });
            DropIndex("dbo.CustomReportConfigurations", new[] { "ReportConfiguration_Id" });
            DropTable("dbo.OwnerReportConfigurations");
            DropTable("dbo.EmailReportConfigurations");
            DropTable("dbo.GeneratedReports");
            DropTable("dbo.DailySchedules");
            DropTable("dbo.Owners");
            DropTable("dbo.Emails");
            DropTable("dbo.ReportConfigurations");
            DropTable("dbo.CustomReportConfigurations");
        }
    }
}
