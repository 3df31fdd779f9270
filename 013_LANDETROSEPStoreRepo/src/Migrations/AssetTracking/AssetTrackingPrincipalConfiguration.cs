/*
 * Configures migrations for the asset tracking principal context with automatic migrations turned
 * off, so only the explicit classes in Migrations\AssetTracking run.
 */
using LANDETRO.SEP.Store.Repo.Context.AssetTracking;
using System.Data.Entity.Migrations;

namespace LANDETRO.SEP.Store.Repo.Migrations.AssetTracking
{
    internal sealed class AssetTrackingPrincipalConfiguration : DbMigrationsConfiguration<AssetTrackingPrincipalContext>
    {
        public AssetTrackingPrincipalConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // This is shared with the mirror configuration, so history entries from either context
            // are stored under this key.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.AssetTracking.BaseAssetTrackingDbContext";
            MigrationsDirectory = @"Migrations\AssetTracking";
        }
    }
}
