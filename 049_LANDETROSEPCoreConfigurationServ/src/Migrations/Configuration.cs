/*
 * Sets up EF6 migrations for CsDbContext and, once migrations have run, upgrades the stored
 * configuration data a single time.
 */
using LANDETRO.SEP.Core.ConfigurationService.Dal.ConfigurationUpgrade;
using System.Data.Entity.Migrations;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<CsDbContext>
    {
        public Configuration()
        {
            // Schema changes happen only through explicit migrations such as InitialCreate;
            // ContextKey tags this context's rows in the migration history table.
            AutomaticMigrationsEnabled = false;
            ContextKey = "LANDETRO.SEP.Core.ConfigurationService.Dal.CsDbContext";
        }

        protected override void Seed(CsDbContext context)
        {
            ConfigurationUpgraderFromVersionOnePointXToVersionTwo configurationUpgraderFromVersionOnePointXToVersionTwo =
                new ConfigurationUpgraderFromVersionOnePointXToVersionTwo(context);
            // Seed can run again on later updates, so this check keeps the upgrade from being
            // applied twice.
            if (!configurationUpgraderFromVersionOnePointXToVersionTwo.IsConfigurationUpgraded())
            {
                configurationUpgraderFromVersionOnePointXToVersionTwo.UpgradeConfiguration();
            }

            // Commits whatever the upgrader left pending in the context in one save.
            context.SaveChanges();
        }
    }
}
