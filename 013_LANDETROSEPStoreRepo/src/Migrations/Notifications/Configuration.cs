/*
 * Configures Entity Framework migrations for two notification contexts, mirror and principal, with
 * identical settings, so both databases are migrated from the same explicit migration classes in
 * one folder.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.Notifications
{
    using System.Data.Entity.Migrations;

    internal sealed class NotificationsMirrorConfiguration
        : DbMigrationsConfiguration<LANDETRO.SEP.Store.Repo.Context.Notifications.NotificationsMirrorContext>
    {
        public NotificationsMirrorConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // The key names the shared base context rather than this derived one, so the history
            // rows match across both contexts.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.Notifications.BaseNotificationsDbContext";
            MigrationsDirectory = @"Migrations\Notifications";
        }
    }


    internal sealed class NotificationsPrincipalConfiguration
        : DbMigrationsConfiguration<LANDETRO.SEP.Store.Repo.Context.Notifications.NotificationsPrincipalContext>
    {
        public NotificationsPrincipalConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // Must stay equal to the mirror configuration's key for the two databases to share one
            // migration history.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.Notifications.BaseNotificationsDbContext";
            MigrationsDirectory = @"Migrations\Notifications";
        }
    }
}
