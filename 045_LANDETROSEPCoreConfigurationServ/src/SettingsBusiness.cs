using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories;
using LANDETRO.Common.Utilities;
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Business
{
    /// <summary>
    /// Object that contains service settings
    /// </summary>
    [DataContract]
    public class SettingsBusiness:IDisposable
    {
        /// <summary>
        /// Defines the repository for SettingsBusiness
        /// </summary>
        private ISettingsRepository settingsRepository;
        /// <summary>
        /// Shares the ConfigurationValidation category with Services, so warnings from both classes
        /// land in the same log group.
        /// </summary>
        private const string CAT = "ConfigurationValidation";

        /// <summary>
        /// Initializes an instance of SettingsBusiness class
        /// </summary>
        /// <param name="settingsRepo">an instance of Settings Repository</param>
        public SettingsBusiness(ISettingsRepository settingsRepo)
        {
            // The supplied repository becomes owned by this instance and is disposed with it.
            settingsRepository = settingsRepo;
        }

        /// <summary>
        /// Initializes an instance of SettingsBusiness class
        /// </summary>
        public SettingsBusiness(string connectionString)
        {
            settingsRepository = new SettingsRepository(connectionString);
        }

        /// <summary>
        /// Gets or sets the object that contains service settings
        /// </summary>
        [DataMember]
        public Settings Settings
        {
            // Serializing this object calls the repository, so the data member reflects the stored
            // settings at serialization time.
            get { return settingsRepository != null ? settingsRepository.GetSettings() : null; }
            // Setting this property writes straight to the repository; a deserialized instance has
            // no repository, so the value is not written.
            set { if (settingsRepository != null) settingsRepository.UpdateSettings(value); }
        }

        /// <summary>
        /// Calls the Add Settings method of the repository to add settings changes to the database
        /// </summary>
        public void AddSettings(Settings settings)
        {
            // A null value is logged as a warning and ignored; no exception reaches the caller and
            // nothing is added.
            if (settings == null)
            {
                Logger.Warn("AddSettings: settings cannot be null", CAT);
                return;
            }

            settingsRepository.AddSettings(settings);
        }


        /// <summary>
        /// Calls the Update Settings method of the repository to update the settings changes to the database
        /// </summary>
        public void UpdateSettings(Settings settings)
        {
            // A null value is logged and the update is skipped, leaving the stored settings
            // unchanged.
            if (settings == null)
            {
                Logger.Warn("UpdateSettings: settings cannot be null", CAT);
                return;
            }

            settingsRepository.UpdateSettings(settings);

        }

        /// <summary>
        /// Removes Settings from the database
        /// </summary>
        public void RemoveSettings()
        {
            settingsRepository.RemoveSettings();
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check lets Dispose run safely when the repository was never assigned.
                if (settingsRepository != null)
                {
                    settingsRepository.Dispose();
                }
            }
        }

        /// <summary>
        /// disposes current object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer work remains after the repository is released, so finalization is
            // suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
