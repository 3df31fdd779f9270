/*
 * Keeps an endpoint-control settings record in an Entity Framework context and always works with
 * the first row found. Add turns into Update when any row already exists. Update and Get both load
 * that row together with its blacklisted and whitelisted device lists, so the child collections
 * can be merged in place. A missing row, or null input to Add, is logged as a warning rather than
 * thrown.
 */
namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    using LANDETRO.Common.Utilities;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
    using System;
    using System.Data.Entity;
    using System.Linq;

    public class EndPointControlRepository : IDisposable, IEndPointControlRepository
    {
        private const string CAT = "ConfigurationDal";
        /// <summary>
        /// Disposed by this repository's Dispose, whether it was passed in or created from a
        /// connection string.
        /// </summary>
        private CsDbContext context;

        public EndPointControlRepository(CsDbContext ctx)
        {
            this.context = ctx;
        }

        public EndPointControlRepository(string connectionString)
        {
            this.context = new CsDbContext(connectionString);
        }

        public void AddEndPointControlSettings(EndPointControl settings)
        {
            Logger.Info("AddEndPointControlSettings: Adding settings", CAT);
            if (settings == null)
            {
                Logger.Warn("AddEndPointControlSettings: settings cannot be null", CAT);
            }
            else if (this.context.EndPointControlSetting.Count<EndPointControl>() > 0)
            {
                // Even one existing row sends the call to an update, so this method never adds a
                // second row; the passed object's values are merged into the stored row instead of
                // being attached.
                Logger.Info("AddEndPointControlSettings: settings already exist, updating existing entry instead", CAT);
                this.UpdateEndPointControlSettings(settings);
            }
            else
            {
                // Only this branch saves here; the null branch just logs and returns.
                this.context.EndPointControlSetting.Add(settings);
                this.context.SaveChanges();
            }
        }

        public EndPointControl GetEndPointControlSettings()
        {
            Logger.Info("GetEndPointControlSettings: Retrieving settings from the database", CAT);
            EndPointControl control = this.GetFullEndPointControlSettings();
            if (control == null)
            {
                Logger.Warn("GetEndPointControlSettings: No settings entry found in database", CAT);
            }
            return control;
        }

        public void RemoveEndPointControlSettings()
        {
            Logger.Info("RemoveEndPointControlSettings: Removing settings entry", CAT);
            EndPointControl entity = this.context.EndPointControlSetting.FirstOrDefault<EndPointControl>();
            // With no stored row, removal does nothing and reports nothing.
            if (entity != null)
            {
                this.context.Remove(entity, true);
            }
        }

        public void UpdateEndPointControlSettings(EndPointControl settings)
        {
            Logger.Info("UpdateEndPointControlSettings: Updating settings", CAT);
            EndPointControl current = this.GetFullEndPointControlSettings();
            if (current != null)
            {
                // The tracked row's own values are updated first, then its two device lists are
                // merged; those merges rely on the lists having been loaded by
                // GetFullEndPointControlSettings.
                this.context.UpdateNavigationProperty<EndPointControl>(current, settings);
                this.context.UpdateComplexNavigationProperty(current.GlobalBlacklistedDevices, settings.GlobalBlacklistedDevices, false);
                this.context.UpdateComplexNavigationProperty(current.GlobalWhitelistedDevices, settings.GlobalWhitelistedDevices, false);
                this.context.SaveChanges();
            }
            else
            {
                Logger.Warn("UpdateEndPointControlSettings: Settings entry not found in database", CAT);
            }
        }

        public virtual EndPointControl GetFullEndPointControlSettings()
        {
            // Both device lists are eager-loaded in the same query, and FirstOrDefault yields null
            // on an empty table, which callers treat as "no settings".
            return (from s in this.context.EndPointControlSetting.Include<EndPointControl, System.Collections.Generic.List<Base.Policies.DeviceExceptionRow>>(s => s.GlobalBlacklistedDevices).Include<EndPointControl, System.Collections.Generic.List<Base.Policies.DeviceExceptionRow>>(s => s.GlobalWhitelistedDevices) select s).FirstOrDefault<EndPointControl>();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (this.context != null))
            {
                this.context.Dispose();
            }
        }

        public void Dispose()
        {
            // Only the disposing path releases the context; no finalizer is declared here.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
