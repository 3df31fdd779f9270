/*
 * Migrations setup that ReportingContext uses to bring the database up to date.
 */
using System.Data.Entity.Migrations;
using LANDETRO.SEP.Core.Reporting.Dal.Context;
using System.Data.Entity;

namespace LANDETRO.SEP.Core.Reporting.Dal.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<ReportingContext>
    {
        public Configuration()
        {
            // Only explicit migration classes are applied.
            AutomaticMigrationsEnabled = false;
            // Key identifying this context's rows in the migration history.
            ContextKey = "LANDETRO.SEP.Core.Reporting.Dal.Context.ReportingContext";
        }
    }
}
