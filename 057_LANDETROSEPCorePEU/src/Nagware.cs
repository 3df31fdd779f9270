using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.Interfaces;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU
{
    /// <summary>
    /// Implementation class that supports the <see cref="INagware"/> interface.
    /// </summary>
    /// <seealso cref="LANDETRO.SEP.Core.PEU.API.INagware"/>
    public class Nagware
        : WCFJobService, INagware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Nagware" /> class.
        /// </summary>
        public Nagware()
            : base()
        {
            nagwareFacade = new NagwareFacade();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Nagware" /> class.
        /// </summary>
        /// <param name="nagwareFacade">An instance of <see cref="INagwareFacade" />.</param>
        public Nagware(INagwareFacade nagwareFacade)
            : base()
        {
            this.nagwareFacade = nagwareFacade;
        }

        #region Member Functions

        /// <summary>
        /// Sets the trace category to use the Nagware-specific category and start the CustomMessageScheduler in a separate thread to configure custom messages.
        /// </summary>
        /// <param name="configDir">The directory where the service configuration resides.</param>
        /// <returns>True if initialization was successful, false otherwise.</returns>
        public override bool Init(string configDir)
        {
            TraceCategory = NAGWARE_CATEGORY;

            lock (schedulerLock)
            {
                schedulerStopped = false;
            }

            // Required so that the service starts immediately without waiting for the scheduler to be created
            Task.Factory.StartNew(() =>
            {
                Logger.Info("Starting the custom message scheduler on a separate thread.", TraceCategory);
                CustomMessageScheduler scheduler;
                try
                {
                    scheduler = new CustomMessageScheduler();
                }
                catch (Exception ex)
                {
                    Logger.Error("Init: Failed to start the custom message scheduler:  {0}", TraceCategory, ex.ToString());
                    return;
                }

                lock (schedulerLock)
                {
                    if (!schedulerStopped)
                    {
                        messageUpdater = scheduler;
                        return;
                    }
                }

                scheduler.Dispose();
                return;
            }, TaskCreationOptions.LongRunning);
            
            return base.Init(configDir);
        }

        /// <summary>
        /// Frees all resources used throughout this service.
        /// </summary>
        public override void UnInit()
        {
            try
            {
                lock (schedulerLock)
                {
                    schedulerStopped = true;
                }

                if (messageUpdater != null)
                {
                    messageUpdater.Dispose();
                }

                base.UnInit();
            }
            catch (Exception ex)
            {
                Logger.Error("UnInit: Unhandled error:  {0}", TraceCategory, ex.ToString());
            }
        }

        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <param name="language">The current website's localized language.</param>
        /// <param name="tenantName">Name of the tenant.</param>
        /// <returns>
        /// <see cref="NagwareMessage"/> Instance.
        /// </returns>
        /// <exception cref="System.ServiceModel.FaultException`1">JobNagwareTenantNameEmpty</exception>
        public NagwareMessage GetMessages(NotificationLanguage language, string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.JobNagwareTenantNameEmpty), "Tenant name cannot be left empty.");
            }

            try
            {
                return nagwareFacade.GetMessages(language, tenantName);
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while retrieving the messages: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Unknown), ex.Message);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Nagware category.
        /// </summary>
        private const string NAGWARE_CATEGORY = "PEUNagware";

        /// <summary>
        /// The nagware facade.
        /// </summary>
        private INagwareFacade nagwareFacade;

        /// <summary>
        /// Instance of the <see cref="CustomMessageScheduler"/>.
        /// </summary>
        private CustomMessageScheduler messageUpdater;

        /// <summary>
        /// Guards the scheduler assignment against a concurrent stop.
        /// </summary>
        private readonly object schedulerLock = new object();

        /// <summary>
        /// Indicates whether the service has been stopped.
        /// </summary>
        private bool schedulerStopped;

        #endregion
    }
}
