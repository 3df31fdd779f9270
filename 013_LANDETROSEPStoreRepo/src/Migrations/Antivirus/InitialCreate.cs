/*
 * Creates the three antivirus tables with raw SQL instead of CreateTable calls, and wraps each one
 * in an existence check so that Up succeeds against a database that already has them. Down drops
 * the same tables in reverse order. The Timestamp columns start out as datetime;
 * ChangedDateTimeColumnsToDateTime2 widens them later.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.Antivirus
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    public sealed partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            // Each CREATE TABLE runs only when sys.objects has no user table (type U) of that
            // name, and an existing table is kept without its columns being checked. The last
            // block deals with __MigrationHistory. If that table exists and is empty, it is
            // dropped and rebuilt with a composite key of MigrationId and ContextKey, which lets
            // several contexts share it. If it has any rows, or does not exist, this block leaves
            // it as it is.
            Sql(@"IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[AntivirusDeviceSummaries]') AND type in (N'U'))
                BEGIN
                    CREATE TABLE [dbo].[AntivirusDeviceSummaries] (
                        [Id] [int] NOT NULL IDENTITY,
                        [TotalQuarantined] [bigint] NOT NULL,
                        [TotalBlocked] [bigint] NOT NULL,
                        [TotalUnprocessed] [bigint] NOT NULL,
                        [DeviceName] [nvarchar](max),
                        [Date] [datetime] NOT NULL,
                        [Timestamp] [datetime] NOT NULL,
                        CONSTRAINT [PK_dbo.AntivirusDeviceSummaries] PRIMARY KEY ([Id])
                    )
                END

                IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[AntivirusEntries]') AND type in (N'U'))
                BEGIN
                    CREATE TABLE [dbo].[AntivirusEntries] (
                        [Id] [int] NOT NULL IDENTITY,
                        [HostName] [nvarchar](max),
                        [DaldarioId] [nvarchar](max),
                        [StorageLocation] [int] NOT NULL,
                        [DateFound] [datetime] NOT NULL,
                        [LastCheckDatabase] [datetime] NOT NULL,
                        [VirusName] [nvarchar](max),
                        [ObjectStatus] [int] NOT NULL,
                        [Description] [nvarchar](max),
                        [FileName] [nvarchar](max),
                        [RestorePath] [nvarchar](max),
                        [UserName] [nvarchar](max),
                        [Timestamp] [datetime] NOT NULL,
                        CONSTRAINT [PK_dbo.AntivirusEntries] PRIMARY KEY ([Id])
                    )
                END

                IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[AntivirusMetadatas]') AND type in (N'U'))
                BEGIN
                    CREATE TABLE [dbo].[AntivirusMetadatas] (
                        [Id] [int] NOT NULL IDENTITY,
                        [HostName] [nvarchar](max),
                        [LastUpdateDefinitions] [datetime],
                        [LastQuickScan] [datetime],
                        [LastFullScan] [datetime],
                        [Timestamp] [datetime] NOT NULL,
                        CONSTRAINT [PK_dbo.AntivirusMetadatas] PRIMARY KEY ([Id])
                    )
                END

                IF OBJECT_ID(N'[dbo].[__MigrationHistory]') IS NOT NULL
                BEGIN
                    IF NOT EXISTS (SELECT * FROM [dbo].[__MigrationHistory])
                    BEGIN
                        DROP TABLE [dbo].[__MigrationHistory]
                
                        CREATE TABLE [dbo].[__MigrationHistory] (
                            [MigrationId] [nvarchar](150) NOT NULL,
                            [ContextKey] [nvarchar](300) NOT NULL,
                            [Model] [varbinary](max) NOT NULL,
                            [ProductVersion] [nvarchar](32) NOT NULL,
                            CONSTRAINT [PK_dbo.__MigrationHistory] PRIMARY KEY ([MigrationId], [ContextKey])
                        )
                    END
                END");
        }
        
        /// <summary>
        /// Unlike Up, these drops have no existence check, so each table must be present.
        /// __MigrationHistory is not touched.
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.AntivirusMetadatas");
            DropTable("dbo.AntivirusEntries");
            DropTable("dbo.AntivirusDeviceSummaries");
        }
    }
}
