using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    /// <summary>
    /// Class that'll be used to access the <see cref="Antivirus"/> settings of SEP.
    /// </summary>
    public class AntivirusRepository: IDisposable, IAntivirusRepository 
    {
        private CsDbContext context;

        private const string CAT = "ConfigurationDal";
        
        /// <summary>
        /// Create a new repository for the Antivirus settings, using the provided context.
        /// </summary>
        /// <param name="ctx">The Entity Framework context used to access the data source.</param>
        public AntivirusRepository(CsDbContext ctx)
        {
            context = ctx;
        }

        /// <summary>
        /// Create a new repository containing the data context.
        /// </summary>
        /// <param name="connectionString">Connection string used to access the data source.</param>
        public AntivirusRepository(string connectionString)
        {
            context = new CsDbContext(connectionString);
        }
        
        /// <summary>
        /// Adds a new setting entry in the database.
        /// </summary>
        /// <param name="settings">An <see cref="Antivirus"/> object containing all needed values 
        /// for update.</param>
        public void AddAntivirusSettings(Antivirus settings)
        {
            Logger.Info("AddAntivirusSettings: Adding settings", CAT);

            if (settings == null)
            {
                Logger.Warn("AddAntivirusSettings: settings cannot be null", CAT);
                return;
            }

            // Should not exist .... might be a case where the settings file is corrupt and a 
            // second call is done to add settings
            if (context.AntivirusSettings.Count() > 0)
            {
                Logger.Info("AddAntivirusSettings: settings already exist, updating existing entry instead", CAT);

                UpdateAntivirusSettings(settings);
                return;
            }

            context.AntivirusSettings.Add(settings);
            context.SaveChanges();
        }

        /// <summary>
        /// Gets the Antivirus settings from the database
        /// </summary>
        /// <returns>An <see cref="Antivirus"/> object containing the existing entry
        /// in the database.</returns>
        public Antivirus GetAntivirusSettings()
        {
            Logger.Info("GetAntivirusSettings: Retrieving settings from the database", CAT);

            Antivirus settings = GetFullAntivirusSettings();
            if (settings == null)
                Logger.Warn("GetAntivirusSettings: No settings entry found in database", CAT);

            return settings;
        }

        /// <summary>
        /// Update the existing Antivirus settings in the database using 
        /// the provided object.
        /// </summary>
        /// <param name="settings">An <see cref="Antivirus"/> object containing all needed values 
        /// for update.</param>
        public void UpdateAntivirusSettings(Antivirus settings)
        {
            Logger.Info("UpdateAntivirusSettings: Updating settings", CAT);

            // first get the existing object
            Antivirus currentSetting = GetFullAntivirusSettings();

            // if nothing to update... not a big deal - maybe it was corrupt and now we 
            // will add it again
            if (currentSetting != null)
            {
                // update settings info in a 1:1
                context.UpdateNavigationProperty(currentSetting, settings);

                // we need to update collections values by adding/updating elements or remove 
                // elements not needed anymore
                context.UpdateComplexNavigationProperty(currentSetting.GlobalExclusionList, settings.GlobalExclusionList);
                
                context.SaveChanges(); // just to be sure and save all changes
                return;
            }

            Logger.Warn("UpdateAntivirusSettings: Settings entry not found in database", CAT);
        }

        /// <summary>
        /// Remove the Antivirus settings entry in the database if found.
        /// </summary>
        public void RemoveAntivirusSettings()
        {
            Logger.Info("RemoveAntivirusSettings: Removing settings entry", CAT);

            Antivirus settings = context.AntivirusSettings.FirstOrDefault();
            if (settings != null)
            {
                context.Remove(settings, true);
            }
        }

        #region private methods

        public virtual Antivirus GetFullAntivirusSettings()
        {
            return context.AntivirusSettings
                .Include(s => s.GlobalExclusionList)
                .FirstOrDefault();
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
