/*
 * Entity Framework 6 context for the configuration store. It exposes one set per stored entity
 * type and makes the database migrate to the latest version on first use. It also adds helpers
 * that repositories use to merge detached, updated objects into tracked entities and to delete
 * entities. The update helpers copy the tracked entity's key onto the incoming object before
 * copying its scalar values across. The remove helpers either delete by Guid lookup or mark an
 * entry Deleted, and save only when asked.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Dal.Migrations;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal
{
    public class CsDbContext : DbContext
    {
        public virtual DbSet<Group> Groups { get; set; }
        public virtual DbSet<GroupPolicyRelation> GroupPolicyRelations { get; set; }
        public virtual DbSet<Policy> Policies { get; set; }
        public virtual DbSet<Recipient> Recipients { get; set; }
        public virtual DbSet<Vendor> Vendors { get; set; }
        public virtual DbSet<Application> Applications { get; set; }
        public virtual DbSet<Device> Devices { get; set; }
        public virtual DbSet<Role> Roles { get; set; }
        public virtual DbSet<Permission> Permissions { get; set; }
        public virtual DbSet<RoleAssignment> RoleAssignments { get; set; }
        public virtual DbSet<GroupRoleRelation> GroupRoleRelations { get; set; } 
        public virtual DbSet<Settings> Settings { get; set; }
        public virtual DbSet<Administrator> NotificationAdministrators { get; set; }

        public virtual DbSet<Schedule> Schedules { get; set; }
        public virtual DbSet<ThreatDetection> ThreatDetectionSettings { get; set; }
        public virtual DbSet<CustomExclusionEntry> CustomExclusionEntries { get; set; }
        public virtual DbSet<AntivirusSchedule> AntivirusSchedules { get; set; }
        public virtual DbSet<Antivirus> AntivirusSettings { get; set; }
        public virtual DbSet<EndPointControl> EndPointControlSetting { get; set; }
        public virtual DbSet<AntivirusExclusionEntry> DeviceAvExclusionEntries { get; set; }
        public virtual DbSet<UserRow> ADUsers { get; set; }
        public virtual DbSet<FileType> FileTypes { get; set; }
        public virtual DbSet<ContentTemplate> ContentTemplates { get; set; }
        public virtual DbSet<DeviceExceptionRow> DeviceExceptions { get; set; }
        public virtual DbSet<EndPointControlPolicyRule> EndPointControlPolicyRules { get; set; }

        /// <summary>
        /// Uses the database name or connection string "CsDbContext"; unlike the other constructor
        /// it leaves proxy creation at its default.
        /// </summary>
        public CsDbContext() : base("CsDbContext")
        {
            // The initializer is registered for the context type, so any later context of this
            // type migrates the database to the newest migration in Configuration before first
            // use; true makes it use the triggering context's own connection.
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<CsDbContext, Configuration>(true));
        }

        public CsDbContext(string connectionString) : base(connectionString)
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<CsDbContext, Configuration>(true));

            //This is needed in order to avoid proxy navigation properties initialization and thus speed up loading of the complex objects from our DB (mostly Policies).
            this.Configuration.ProxyCreationEnabled = false;
        }

        /// <summary>
        /// Adds no mappings of its own, so the model comes entirely from the set types and their
        /// conventions or attributes.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Returns the first relation whose group Guid matches case-insensitively and whose service
        /// type equals forService, with its Policies loaded eagerly; returns null when none
        /// matches.
        /// </summary>
        public virtual GroupPolicyRelation FindGroupPolicyRelation(string groupGuid, Service forService)
        {
            return (from gpa in GroupPolicyRelations.Include(gpa => gpa.Policies)
                where (gpa.Group.Guid.Equals(groupGuid, System.StringComparison.InvariantCultureIgnoreCase) &&
                       gpa.ServiceType == forService)
                select gpa).FirstOrDefault();
        }

        //this method should be used to update existing database entries where navigation properties might have been changed 
        //ef core does not support this directly, so we have to do it manually (see http://stackoverflow.com/questions/7206889/update-navigation-properties-in-ef-code-first)
        public virtual void UpdateNavigationProperty<T>(T existing, T updated) where T : Entity
        {
            // A null update leaves the tracked entity untouched.
            if (updated == null) return;
            if (existing != null)
            {
                // Copying the key first keeps SetValues from writing a different key onto the
                // tracked entity, which EF rejects; SetValues copies scalar properties only, so
                // the navigation collections of existing are not replaced.
                updated.Id = existing.Id;
                Entry(existing).CurrentValues.SetValues(updated);
            }
            else
            {
                existing = updated;
            }
        }

        //ef core does not support update operations over complex navigation properties, so we have to do it manually (see http://stackoverflow.com/questions/10058381/savechanges-is-not-saving-data-for-updating-many-to-many-mapping-table)
        public virtual void UpdateComplexNavigationProperty<T>(List<T> existing, List<T> updated, bool saveChanges = false) where T : Entity
        {
            // If either list is null the merge is skipped, but saveChanges still applies.
            if (existing != null && updated != null)
            {
                //delete
                foreach (var dbEntry in existing.Where(dbEntry => !updated.Contains(dbEntry)).ToList ())
                {
                    existing.Remove(dbEntry);
                    Set<T>().Remove(dbEntry);
                }
                //update
                foreach (var updatedEntry in updated)
                {
                    T dbEntry = existing.SingleOrDefault(e => e.Equals(updatedEntry));
                    if (dbEntry != null)
                    {
                        // A matched entry keeps its database Id and takes the new scalar values;
                        // an unmatched entry is added to the collection and is inserted on the
                        // next save.
                        updatedEntry.Id = dbEntry.Id;
                        Entry(dbEntry).CurrentValues.SetValues(updatedEntry);
                    }
                    else
                    {
                        existing.Add(updatedEntry);
                    }
                }
            }
            if (saveChanges)
            {
                SaveChanges();
            }
        }

        public virtual bool RemoveEntity<T>(T entity, bool saveChanges = false) where T : Entity
        {
            // Guids are compared case-insensitively and the first match is taken; false means no
            // entity of this type has that Guid, and nothing is marked.
            T entityToRemove = Set<T>().FirstOrDefault(t => t.Guid.Equals(entity.Guid, System.StringComparison.InvariantCultureIgnoreCase));
            if (entityToRemove != null)
            {
                Set<T>().Remove(entityToRemove);
                if (saveChanges)
                {
                    SaveChanges();
                }
                return true;
            }
            return false;
        }

        public virtual void Remove(Entity entity, bool saveChanges = false)
        {
            // Marks the entity for deletion on the next SaveChanges without first querying for it.
            Entry(entity).State = System.Data.Entity.EntityState.Deleted;
            if (saveChanges)
            {
                SaveChanges();
            }
        }

        public virtual void ChangeEntryState<T>(T entity, EntityState newState) where T : Entity
        {
            // Lets callers set any EntityState directly, such as Modified or Detached, without
            // going through the helpers above.
            Entry(entity).State = newState;
        }
    }
}
