/*
 * Two migrations configurations, one for the principal and one for the mirror patch context, share
 * one ContextKey and one migrations folder, so both apply the same migration classes and read the
 * same __MigrationHistory rows.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.PatchManagement
{
	using System.Data.Entity;
	using System.Data.Entity.Migrations;
	using LANDETRO.SEP.Store.Repo.Context.PatchManagement;
    using System.Data.Entity.Migrations.Infrastructure;

	internal sealed class PatchManagementPrincipalConfiguration : DbMigrationsConfiguration<PatchPrincipalContext>
	{
		public PatchManagementPrincipalConfiguration()
		{
			// With automatic migrations off, only the explicit migration classes change the
			// schema.
			AutomaticMigrationsEnabled = false;
			ContextKey = "LANDETRO.SEP.Store.Repo.Context.PatchManagement.BasePatchManagementDbContext";
			MigrationsDirectory = @"Migrations\PatchManagement";
		}
	}

    internal sealed class PatchManagementMirrorConfiguration : DbMigrationsConfiguration<PatchMirrorContext>
    {
        public PatchManagementMirrorConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.PatchManagement.BasePatchManagementDbContext";
            MigrationsDirectory = @"Migrations\PatchManagement";
        }
    }

}
