/*
 * Configures migrations for the antivirus mirror context so that only the explicit migration
 * classes under Migrations\Antivirus are applied.
 */
using LANDETRO.SEP.Store.Repo.Context.Antivirus;
using System.Data.Entity.Migrations;

namespace LANDETRO.SEP.Store.Repo.Migrations.Antivirus
{
    internal sealed class AntivirusMirrorConfiguration : DbMigrationsConfiguration<AVMirrorContext>
    {
        public AntivirusMirrorConfiguration()
        {
            AutomaticMigrationsEnabled = false;
            // This matches the principal configuration's key, so both contexts record history
            // under the same name.
            ContextKey = "LANDETRO.SEP.Store.Repo.Context.Antivirus.BaseAntivirusDbContext";
            MigrationsDirectory = @"Migrations\Antivirus";
        }
    }
}
