using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories;
using LANDETRO.Common.Utilities;
using System;

namespace LANDETRO.SEP.Core.ConfigurationService.Business
{
    /// <summary>
    /// Services contains methods to perform operations on the service configurations
    /// </summary>
    public class Services : IDisposable
    {
        ///<summary>
        ///_antivirusRepository contains an instance of AntivirusRepository
        ///</summary>
        private IAntivirusRepository _antivirusRepository;

        ///<summary>
        /// _endpointControlRepository contains an instance of EndPointControlRepository
        /// </summary>
        private IEndPointControlRepository _endpointControlRepository;
        /// <summary>
        /// Category passed to every warning logged here, so null-input warnings from this class can
        /// be filtered together.
        /// </summary>
        private const string CAT = "ConfigurationValidation";

        /// <summary>
        /// Initializes an instance of Services class
        /// </summary>
        public Services(IAntivirusRepository avRepo, IEndPointControlRepository ecRepo)
        {
            // The supplied repositories become owned by this instance and are disposed along with
            // it.
            _antivirusRepository = avRepo;
            _endpointControlRepository = ecRepo;
        }

        /// <summary>
        /// Initialize an instance of Services class
        /// </summary>
        /// <param name="connectionString">connection string to the database</param>
        public Services(string connectionString)
        {
            // Both repositories are built from the same connection string, so antivirus and
            // endpoint control settings are read from one database.
            _antivirusRepository = new AntivirusRepository(connectionString);
            _endpointControlRepository = new EndPointControlRepository(connectionString);
        }

        /// <summary>
        /// Gets or sets the antivirus settings
        /// </summary>
        public Antivirus AntivirusSettings
        {
            // Each read goes back to the repository, so two reads in a row can return different
            // objects if the stored settings changed in between.
            get { return _antivirusRepository.GetAntivirusSettings(); }
            set
            {
                // Unlike UpdateAntivirusSettings, this setter does no null check before handing
                // the value to the repository.
                _antivirusRepository.UpdateAntivirusSettings(value);
            }
        }

        /// <summary>
        /// Gets or sets the endpoint control settings
        /// </summary>
        public EndPointControl EndPointControlSettings
        {
            get { return _endpointControlRepository.GetEndPointControlSettings(); }
            set
            {
                // Unlike UpdateEndPointControlSettings, this setter does no null check before
                // handing the value to the repository.
                _endpointControlRepository.UpdateEndPointControlSettings(value);
            }
        }

        /// <summary>
        /// Adds new settings to the database
        /// </summary>
        public void AddAntivirusSettings(Antivirus settings)
        {
            // Null input is logged as a warning and ignored rather than thrown, so callers get no
            // error and nothing is stored.
            if (settings == null)
            {
                Logger.Warn("AddAntivirusSettings: settings cannot be null", CAT);
                return;
            }

            _antivirusRepository.AddAntivirusSettings(settings);
        }

        /// <summary>
        /// Adds new endpoint control settings to the database
        /// </summary>
        public void AddEndPointControlSettings(EndPointControl settings)
        {
            if (settings == null)
            {
                Logger.Warn("AddEndPointControlSettings: settings cannot be null", CAT);
                return;
            }

            _endpointControlRepository.AddEndPointControlSettings(settings);
        }

        /// <summary>
        /// Updates the antivirus settings on the database
        /// </summary>
        public void UpdateAntivirusSettings(Antivirus settings)
        {
            // Same rule as the add methods: a null value is logged and the call returns without
            // touching the repository.
            if (settings == null)
            {
                Logger.Warn("UpdateAntivirusSettings: settings cannot be null", CAT);
                return;
            }

            _antivirusRepository.UpdateAntivirusSettings(settings);
        }

        /// <summary>
        /// Updates the endpoint control settings on the database
        /// </summary>
        public void UpdateEndPointControlSettings(EndPointControl settings)
        {
            if (settings == null)
            {
                Logger.Warn("UpdateEndPointControlSettings: settings cannot be null", CAT);
                return;
            }

            _endpointControlRepository.UpdateEndPointControlSettings(settings);
        }

        /// <summary>
        /// Removes the antivirus Settings from the database
        /// </summary>
        public void RemoveSettings()
        {
            // Only the antivirus settings are removed; endpoint control settings stay until
            // RemoveEndPointControlSettings is called.
            _antivirusRepository.RemoveAntivirusSettings();
        }
        public void RemoveEndPointControlSettings()
        {
            _endpointControlRepository.RemoveEndPointControlSettings();
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repositories are managed objects, so they are released only on an explicit Dispose
            // and not from a finalizer path.
            if (disposing)
            {
                // Each repository is checked separately, so a null one does not stop the other
                // from being disposed.
                if (_antivirusRepository != null)
                {
                    _antivirusRepository.Dispose();
                }
                if (_endpointControlRepository != null)
                {
                    _endpointControlRepository.Dispose();
                }
            }
        }

        /// <summary>
        /// disposes current object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime no finalization is needed once the repositories have been
            // released.
            GC.SuppressFinalize(this);
        }
    }
}
