/*
 * Holds one settings object for a data contract, with add, update and remove methods: adding
 * stores the object when none is held and otherwise replaces it through UpdateSettings, and
 * removing sets it back to null.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using Logger = LANDETRO.Common.Utilities.Logger;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    [DataContract]
    public class CSSettings : CSObject
    {
        #region fields

        private Settings.Settings settings;
        private const string CAT = "CSSettings";

        #endregion fields

        #region properties

        [DataMember]
        public Settings.Settings Settings
        {
            get => settings;
            set => settings = value;
        }
        #endregion properties

        #region constructors

        public CSSettings()
        {
            // The parameterless constructor leaves the slot empty, so the first AddSettings stores
            // its argument directly.
            this.settings = null;
        }

        public CSSettings(Settings.Settings settings)
        {
            // A null argument is replaced by a new Settings object, so this constructor always
            // leaves one in place.
            if (settings == null)
                this.Settings = new Settings.Settings();
            else
                this.Settings = settings;
        }

        #endregion constructors

        #region public methods

        public void AddSettings(Settings.Settings pSettings)
        {
            if (pSettings == null)
            {
                Logger.Warn("AddSettings: settings cannot be null", CAT);
                return;
            }

            if (this.Settings == null)
                this.Settings = pSettings;
            else
            {
                // Unlike CSServices, no GUID is assigned here, and the existing object is replaced
                // rather than merged.
                Logger.Warn("AddSettings: settings already existed, updating instead", CAT);
                this.UpdateSettings(pSettings);
            }
        }

        public void UpdateSettings(Settings.Settings pSettings)
        {
            if (pSettings == null)
            {
                Logger.Warn("UpdateSettings: settings cannot be null", CAT);
                return;
            }
            this.Settings = pSettings;
        }

        public void RemoveSettings()
        {
            // After removal, the next AddSettings stores its argument directly.
            this.Settings = null;
        }

        #endregion public methods
    }
}
