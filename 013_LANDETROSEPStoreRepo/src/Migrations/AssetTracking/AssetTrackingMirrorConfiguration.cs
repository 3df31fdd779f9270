/*
 * Configures migrations for the asset tracking mirror context so that only the explicit classes
 * under Migrations\AssetTracking are applied.
 */
using LANDETRO.SEP.Store.Repo.Context.AssetTracking;
using System.Data.Entity.Migrations;

namespace LANDETRO.SEP.Store.Repo.Migrations.AssetTracking
{
    internal sealed class AssetTrackingMirrorConfiguration : DbMigrationsConfiguration<AssetTrackingMirrorContext>
    {
        public AssetTrackingMirrorConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // This matches the asset tracking principal configuration, so both contexts record
            // history under the same key.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.AssetTracking.BaseAssetTrackingDbContext";
            MigrationsDirectory = @"Migrations\AssetTracking";
        }
    }
}
