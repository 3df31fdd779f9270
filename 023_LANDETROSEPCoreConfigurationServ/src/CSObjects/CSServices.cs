/*
 * Holds at most one antivirus and one endpoint control settings object for a data contract, with
 * add, update and remove methods for each. Adding gives the settings a new GUID when it has none,
 * then stores it when the slot is empty or passes it to the matching update method otherwise.
 * Updating replaces the stored object as a whole, and removing sets the slot back to null.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using Logger = LANDETRO.Common.Utilities.Logger;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    using EndPointControl = LANDETRO.SEP.Core.ConfigurationService.Base.Services.EndPointControl;

    [DataContract]
    public class CSServices : CSObject
    {
        #region fields

        private Antivirus _antivirusSettings;
        private EndPointControl _endpointControlSettings;
        private const string CAT = "CSServices";

        #endregion fields

        #region properties

        [DataMember]
        public Antivirus AntivirusSettings
        {
            get => _antivirusSettings;
            set => _antivirusSettings = value;
        }

        [DataMember]
        public EndPointControl EndPointControlSettings
        {
            get => _endpointControlSettings;
            set => _endpointControlSettings = value;
        }

        #endregion properties

        #region constructors

        public CSServices()
        {
            // The parameterless constructor leaves both slots empty, so the first Add call for
            // each stores its argument directly.
            _antivirusSettings = null;
            _endpointControlSettings = null;
        }

        /// <summary>
        /// Null arguments are replaced by new default instances, so both slots are filled after
        /// this constructor.
        /// </summary>
        public CSServices(Antivirus antivirusSettings, EndPointControl endpointControlSettings)
        {
            if (antivirusSettings == null)
                AntivirusSettings = new Antivirus();
            else
                AntivirusSettings = antivirusSettings;

            if (endpointControlSettings == null)
                _endpointControlSettings = new EndPointControl();
            else
                EndPointControlSettings = endpointControlSettings;
        }

        #endregion constructors

        #region public methods
        public void AddAntivirusSettings(Antivirus settings)
        {
            if (settings == null)
            {
                Logger.Warn("AddAntivirusSettings: settings cannot be null", CAT);
                return;
            }

            // The GUID is set on the caller's object before either path, so an update also
            // receives a generated GUID.
            if (string.IsNullOrEmpty(settings.Guid))
                settings.Guid = Guid.NewGuid().ToString();

            if (AntivirusSettings == null)
                AntivirusSettings = settings;
            else
            {
                Logger.Info("AddAntivirusSettings: settings already existed, updating instead", CAT);
                // The stored object is replaced, not merged, so its GUID gives way to the new
                // settings' GUID.
                UpdateAntivirusSettings(settings);
            }
        }

        public void AddEndPointControlSettings(EndPointControl settings)
        {
            if (settings == null)
            {
                Logger.Warn("AddEndPointControlSettings: settings cannot be null", CAT);
                return;
            }

            if (string.IsNullOrEmpty(settings.Guid))
                settings.Guid = Guid.NewGuid().ToString();

            if (EndPointControlSettings == null)
                EndPointControlSettings = settings;
            else
            {
                Logger.Info("AddEndPointControlSettings: settings already existed, updating instead", CAT);
                UpdateEndPointControlSettings(settings);
            }
        }

        public void UpdateAntivirusSettings(Antivirus settings)
        {
            if (settings == null)
            {
                Logger.Warn("UpdateAntivirusSettings: settings cannot be null", CAT);
                return;
            }

            // Replaces the reference; no fields of the old settings are kept.
            AntivirusSettings = settings;
        }

        public void UpdateEndPointControlSettings(EndPointControl settings)
        {
            if (settings == null)
            {
                Logger.Warn("UpdateEndPointControlSettings: settings cannot be null", CAT);
                return;
            }

            EndPointControlSettings = settings;
        }

        public void RemoveAntivirusSettings()
        {
            // After removal the next AddAntivirusSettings stores its argument directly instead of
            // updating.
            AntivirusSettings = null;
        }

        public void RemoveEndPointControlSettings()
        {
            EndPointControlSettings = null;
        }

        #endregion public methods
    }
}
