/*
 * Configures migrations for the antivirus principal context so that only the explicit classes in
 * Migrations\Antivirus run, never automatic ones.
 */
using LANDETRO.SEP.Store.Repo.Context.Antivirus;
using System.Data.Entity.Migrations;

namespace LANDETRO.SEP.Store.Repo.Migrations.Antivirus
{
    internal sealed class AntivirusPrincipalConfiguration : DbMigrationsConfiguration<AVPrincipalContext>
    {
        public AntivirusPrincipalConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // This is shared with the mirror configuration, so history entries from either context
            // use this key.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.Antivirus.BaseAntivirusDbContext";
            MigrationsDirectory = @"Migrations\Antivirus";
        }
    }
}
