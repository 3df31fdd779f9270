/*
 * Creates the notification schema on SQL Server. Up sends one raw SQL batch that creates
 * NotificationDetails and then Notifications, each only if no user table of that name exists yet,
 * adds the cascading foreign key between them, and resets an empty __MigrationHistory table; Down
 * removes the two tables through the migration API.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.Notifications
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            // Each IF NOT EXISTS block checks sys.objects for type U, so running this against a
            // database that already has a table leaves that table and its data alone. The foreign
            // key is added only inside the Notifications block, so it is created only when
            // Notifications is new; by then NotificationDetails exists from the first block.
            // Deleting a Notifications row deletes its detail rows. __MigrationHistory is dropped
            // and recreated only when it exists and holds no rows, which gives it the composite
            // key of MigrationId and ContextKey.
            Sql(@"IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[NotificationDetails]') AND type in (N'U'))
                BEGIN
                    CREATE TABLE [dbo].[NotificationDetails] (
                        [Id] [int] NOT NULL IDENTITY,
                        [OwnerGuid] [nvarchar](max),
                        [IsRead] [bit] NOT NULL,
                        [IsDeleted] [bit] NOT NULL,
                        [Language] [int] NOT NULL,
                        [Text] [nvarchar](max),
                        [NotificationId] [int] NOT NULL,
                        [Timestamp] [datetime] NOT NULL,
                        CONSTRAINT [PK_dbo.NotificationDetails] PRIMARY KEY ([Id])
                    )
                    CREATE INDEX [IX_NotificationId] ON [dbo].[NotificationDetails]([NotificationId])
                END

                IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[Notifications]') AND type in (N'U'))
                BEGIN
                    CREATE TABLE [dbo].[Notifications] (
                        [Id] [int] NOT NULL IDENTITY,
                        [Guid] [nvarchar](max),
                        [Type] [int] NOT NULL,
                        [Category] [int] NOT NULL,
                        [Source] [int] NOT NULL,
                        [Reason] [int] NOT NULL,
                        [Date] [datetime2](7) NOT NULL,
                        [DeviceGroupGuid] [nvarchar](max),
                        [DeviceName] [nvarchar](max),
                        [Timestamp] [datetime] NOT NULL,
                        CONSTRAINT [PK_dbo.Notifications] PRIMARY KEY ([Id])
                    )
                    ALTER TABLE [dbo].[NotificationDetails] ADD CONSTRAINT [FK_dbo.NotificationDetails_dbo.Notifications_NotificationId] FOREIGN KEY ([NotificationId]) REFERENCES [dbo].[Notifications] ([Id]) ON DELETE CASCADE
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
        
        public override void Down()
        {
            // The foreign key goes first because SQL Server refuses to drop Notifications while
            // NotificationDetails still references it.
            DropForeignKey("dbo.NotificationDetails", "NotificationId", "dbo.Notifications");
            DropIndex("dbo.NotificationDetails", new[] { "NotificationId" });
            DropTable("dbo.Notifications");
            DropTable("dbo.NotificationDetails");
        }
    }
}
