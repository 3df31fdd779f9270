using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.Common.Utilities;
using System;
using System.Data.Entity;
using System.Linq;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    /// <summary>
    /// Class that'll be used to access the SEP <see cref="Settings"/>.
    /// </summary>
    public class SettingsRepository : IDisposable, ISettingsRepository
    {
        private CsDbContext context;

        private const string CAT = "ConfigurationDal";
        
        /// <summary>
        /// Create a new repository for the Settings, using the provided context.
        /// </summary>
        /// <param name="ctx">The Entity Framework context used to access the data source.</param>
        public SettingsRepository(CsDbContext ctx)
        {
            context = ctx;
        }

        /// <summary>
        /// Create a new repository containing the data context.
        /// </summary>
        /// <param name="connectionString">Connection string used to access the data source.</param>
        public SettingsRepository(string connectionString)
        {
            context = new CsDbContext(connectionString);
        }

        /// <summary>
        /// Adds a new setting entry in the database.
        /// </summary>
        /// <param name="settings">A <see cref="Settings"/> object containing all needed values 
        /// for update.</param>
        public void AddSettings(Settings settings)
        {
            Logger.Info("AddSettings: Adding settings", CAT);

            if (settings == null)
            {
                Logger.Warn("AddSettings: settings cannot be null", CAT);
                return;
            }

            // Should not exist .... might be a case where the settings file is corrupt and a 
            // second call is done to add settings
            if (context.Settings.Count() > 0)
            {
                Logger.Warn("AddSettings: settings already exist, updating existing entry instead", CAT);

                UpdateSettings(settings);
                return;
            }

            context.Settings.Add(settings);
            context.SaveChanges();
        }

        /// <summary>
        /// Gets the Settings from the database
        /// </summary>
        /// <returns>A <see cref="Settings"/> object containing the existing entry
        /// in the database.</returns>
        public Settings GetSettings()
        {
            Logger.Info("GetSettings: Retrieving settings from the database", CAT);

            Settings settings = GetFullSettings();
            if (settings == null)
                Logger.Warn("GetSettings: No settings entry found in database", CAT);

            return settings;
        }


        /// <summary>
        /// Update the existing Settings in the database using 
        /// the provided object.
        /// </summary>
        /// <param name="settings">A <see cref="Settings"/> object containing all needed values 
        /// for update.</param>
        public void UpdateSettings(Settings settings)
        {
            Logger.Info("UpdateSettings: Updating settings", CAT);

            // first get the existing object
            Settings currentSetting = GetFullSettings();

            // if nothing to update... not a big deal - maybe it was corrupt and now we 
            // will add it again
            if (currentSetting != null)
            {
                // update settings info in a 1:1 relationship
                settings.Id = currentSetting.Id;
                context.Entry(currentSetting).CurrentValues.SetValues(settings); 

                // we need to update collections values by adding/updating elements or remove 
                // elements not needed anymore
                if (settings.NotificationAdmins != null)
                {
                    // delete anything in the db "context.Administrators" which is not 
                    // in the list we are trying to save
                    if (currentSetting.NotificationAdmins != null)
                    {
                        foreach (var admin in currentSetting.NotificationAdmins.Where(na => !settings.NotificationAdmins.Contains(na)).ToList())
                        {
                            // let's remove it from EF first
                            var adminThatNolongerExists = currentSetting.NotificationAdmins.SingleOrDefault(c => c.Equals(admin));
                            if (adminThatNolongerExists != null)
                                context.NotificationAdministrators.Remove(adminThatNolongerExists);

                            // and then remove it from the reference list
                            currentSetting.NotificationAdmins.Remove(admin);
                        }
                    }

                    // ready to update everything else
                    foreach (var admin in settings.NotificationAdmins)
                    {
                        // let's see if there is an admin with a matching name/server 
                        // and id to just update the record
                        var adminToUpdate = currentSetting.NotificationAdmins.SingleOrDefault(a => a.Equals(admin));
                        if (adminToUpdate != null)
                        {
                            admin.Id = adminToUpdate.Id;
                            context.Entry(adminToUpdate).CurrentValues.SetValues(admin);
                        }
                        else // otherwise we need to add a new one
                        {
                            if (currentSetting.NotificationAdmins != null)
                                currentSetting.NotificationAdmins.Add(admin);
                        }
                    }
                }

                context.UpdateComplexNavigationProperty(currentSetting.Controllers, settings.Controllers);

                context.UpdateNavigationProperty(currentSetting.Schedule, settings.Schedule);

                context.UpdateComplexNavigationProperty(currentSetting.UpdatesNotificationsRecipients, settings.UpdatesNotificationsRecipients);
                
                context.SaveChanges(); // just to be sure and save all changes
                return;
            }

            Logger.Warn("UpdateSettings: Settings entry not found in database", CAT);
        }

        /// <summary>
        /// Remove the Settings entry in the database if found.
        /// </summary>
        public void RemoveSettings()
        {
            Logger.Info("RemoveSettings: Removing settings entry", CAT);

            Settings settings = context.Settings.FirstOrDefault();
            if (settings != null)
            {
                context.Entry(settings).State = System.Data.Entity.EntityState.Deleted;
                context.SaveChanges();
            }
        }

        #region private methods

        private Settings GetFullSettings()
        {
            return context.Settings.
                Include(s => s.Controllers).
                Include(s => s.NotificationAdmins).
                Include(s => s.Schedule).
                Include(s => s.UpdatesNotificationsRecipients).
                FirstOrDefault();
        }

        #endregion

        #region IDisposable
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && context != null)
                context.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
