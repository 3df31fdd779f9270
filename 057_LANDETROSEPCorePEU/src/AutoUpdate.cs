/*
 * Exposes update management to service callers: listing available and installed updates, starting
 * installation, checking whether installation has finished, and fetching a manual major upgrade.
 * Each method delegates to the update facade. Any exception is logged under TraceCategory and
 * rethrown as a FaultException holding a default-type SEPPEUException, with the original message
 * as the reason. A SEPPEUException thrown by the facade therefore loses its own error type, unlike
 * in AssetTracking.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.Interfaces;
using LANDETRO.SEP.Core.PEU.JobQueue;
using System;
using System.ServiceModel;

namespace LANDETRO.SEP.Core.PEU
{
    public class AutoUpdate : WCFJobService, IAutoUpdate
    {

        private static string Category = "PEUAutoUpdate";
        private IAutoUpdateFacade autoUpdateFacade;

        public AutoUpdate()
        {
            // Only the facade is created here; JobManager is left as the base class holds it.
            autoUpdateFacade = new Facade.AutoUpdateFacade();
        }

        /// <summary>
        /// This is the injection constructor. Unlike AssetTracking, it does not set the policy
        /// cache.
        /// </summary>
        public AutoUpdate(IJobManager jobManager, IAutoUpdateFacade autoUpdateFacade)
        {
            JobManager = jobManager;
            this.autoUpdateFacade = autoUpdateFacade;
        }

        public override bool Init(string configDir)
        {
            // TraceCategory must be set here, because the catch blocks below log under
            // TraceCategory rather than Category.
            TraceCategory = Category;
            return base.Init(configDir);
        }

        public UpdatesListMessage GetAvailableUpdates()
        {
            try
            {
                return autoUpdateFacade.GetAvailableUpdates();
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while retrieving the messages: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default), ex.Message);
            }
        }

        public UpdatesListMessage GetInstalledUpdates()
        {
            try
            {
                return autoUpdateFacade.GetInstalledUpdates();
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while retrieving the messages: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default), ex.Message);
            }
        }

        public void InstallAvailableUpdates()
        {
            try
            {
                // The call returns once the facade call returns; InstallationFinished reports
                // completion separately.
                autoUpdateFacade.InstallAvailableUpdates();
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to install available updates: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default), ex.Message);
            }
        }

        public bool InstallationFinished()
        {
            try
            {
                // The result is the facade's flag, returned as is.
                return autoUpdateFacade.InstallationFinished();
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to install available updates: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default), ex.Message);
            }
        }

        public ManualMajorUpgrade GetManualMajorUpgrade()
        {
            try
            {
                return autoUpdateFacade.GetManualMajorUpgrade();
            }
            catch(Exception ex)
            {
                Logger.Error("An error has occurred while retrieving manual major upgrade: {0}.", TraceCategory, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.Default), ex.Message);
            }
        }
    }
}
