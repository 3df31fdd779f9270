/*
 * Configures Entity Framework migrations for the principal context; with automatic migrations off,
 * every schema change must be an explicit migration class.
 */
namespace LANDETRO.SEP.Store.Repo.Migrations.EndPointControl
{
    using System.Data.Entity.Migrations;
    using LANDETRO.SEP.Store.Repo.Context.EndPointControl;

    internal sealed class EndPointControlPrincipalConfiguration : DbMigrationsConfiguration<EndPointControlPrincipalContext>
    {
        public EndPointControlPrincipalConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // Same key and folder as the mirror configuration, so migrations recorded under this
            // key count as applied for both contexts.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.EndPointControl.BaseEndPointControlDbContext";
            this.MigrationsDirectory = @"Migrations\EndPointControl";
        }
    }
}
