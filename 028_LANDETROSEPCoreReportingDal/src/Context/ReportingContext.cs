/*
 * An Entity Framework 6 context for report documents, configurations, schedules, owners and
 * forward-to emails. On first use it migrates the database to the latest explicit migration. When
 * saving, it stamps a UTC time on added or modified entities. It also offers helpers that copy
 * detached values onto tracked entities and reconcile tracked child lists with incoming ones.
 */
using LANDETRO.SEP.Core.Reporting.Dal.Migrations;
using System.Linq;
using System;
using System.Data.Entity;
using System.Data;
using LANDETRO.SEP.Core.Reporting.Base.Data;
using System.Collections.Generic;
using System.Data.Entity.Migrations;

namespace LANDETRO.SEP.Core.Reporting.Dal.Context
{
    public class ReportingContext : DbContext
    {
        public DbSet<ReportDocument> ReportDocuments { get; set; }
        public DbSet<CustomReportConfiguration> CustomConfigurations { get; set; }
        public DbSet<ReportConfiguration> ReportConfigurations { get; set; }
        public DbSet<DailySchedule> DailySchedules { get; set; }
        public DbSet<Owner> Owners { get; set; }
        public DbSet<Email> ForwardToEmails { get; set; }

        public ReportingContext()
            : base("data source=(localdb)\\v11.0;initial catalog=TestLocalDB;integrated security=True;")
        {
            // Registers for the whole ReportingContext type an initializer that applies pending
            // migrations from Configuration; useSuppliedContext runs them through this instance's
            // connection, and each constructor repeats it so behaviour does not depend on which
            // one is used.
            Database.SetInitializer<ReportingContext>(new MigrateDatabaseToLatestVersion<ReportingContext, Configuration>(useSuppliedContext: true));
        }

        public ReportingContext(string connString)
            : base(connString)
        {
            Database.SetInitializer<ReportingContext>(new MigrateDatabaseToLatestVersion<ReportingContext, Configuration>(useSuppliedContext: true));
        }

        protected ReportingContext(System.Data.Common.DbConnection connection, bool contextOwnsConnection)
            : base(connection, contextOwnsConnection)
        {
            Database.SetInitializer<ReportingContext>(new MigrateDatabaseToLatestVersion<ReportingContext, Configuration>(useSuppliedContext: true));
        }

        public override int SaveChanges()
        {
            // Only entries deriving from Entity get the stamp, and it must be set before
            // base.SaveChanges so it is written in the same save.
            foreach (var entry in ChangeTracker.Entries<LANDETRO.SEP.Core.Reporting.Base.Data.Entity>().Where(e => e.State == EntityState.Modified || e.State == EntityState.Added))
            {
                entry.Entity.Timestamp = DateTime.UtcNow;
            }

            return base.SaveChanges();
        }

        public void UpdateNavigationProperty<T>(T existing, T updated) where T : Entity
        {
            if (updated != null)
            {
                if (existing == null)
                {
                    existing = updated;
                    return;
                }

                // Copying the tracked Id keeps SetValues from changing the key of a tracked
                // entity; SetValues copies scalar properties only, not navigation properties.
                updated.Id = existing.Id;

                Entry(existing).CurrentValues.SetValues(updated);
            }
        }

        /// <summary>
        /// Reconciles a tracked list with an incoming one by Equals: existing {A,B}, updated {B',C}
        /// with B'.Equals(B) deletes A, copies B' values onto B, appends C.
        /// </summary>
        public void UpdateComplexNavigationProperty<T>(List<T> existing, List<T> updated, bool saveChanges = false) where T : Entity
        {
            if (existing != null && updated != null)
            {
                // ToList snapshots the items to remove so the list can be changed while looping;
                // Set.Remove marks each one Deleted.
                foreach (var item in existing.Where(dbEntry => !updated.Contains(dbEntry)).ToList())
                {
                    existing.Remove(item);
                    Set<T>().Remove(item);
                }

                foreach (var updatedEntry in updated)
                {
                    // SingleOrDefault throws if more than one existing item equals the incoming
                    // one.
                    var existingEntry = existing.SingleOrDefault(dbEntry => dbEntry.Equals(updatedEntry));

                    if (existingEntry == null)
                    {
                        //add new entry
                        existing.Add(updatedEntry);
                    }
                    else
                    {
                        //update values for existing one
                        updatedEntry.Id = existingEntry.Id;
                        Entry(existingEntry).CurrentValues.SetValues(updatedEntry);
                    }
                }
            }

            // Runs even when either list is null.
            if (saveChanges)
            {
                this.SaveChanges();
            }
        }
    }
}
