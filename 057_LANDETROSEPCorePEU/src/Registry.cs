/*
 * Serves registry messages as a WCF job service by passing each request to a registry facade. Any
 * exception from the facade is logged in full and rethrown as a FaultException carrying an
 * UnexpectedProblem SEPPEUException, so clients get a typed fault rather than the raw error.
 */
using System;
using System.ServiceModel;
using System.Resources;

using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base.Misc;
using LANDETRO.SEP.Core.PEU.Facade;
using LANDETRO.SEP.Core.PEU.Interfaces;

using LANDETRO.Common.Utilities;
using LANDETRO.Common;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU
{
    public class Registry : WCFJobService, IRegistry
    {
        private IRegistryFacade registryFacade;

        public override bool Init(string configDir)
        {
            TraceCategory = "PEURegistry";
            return base.Init(configDir);
        }

        public Registry()
        {
            registryFacade = new RegistryFacade();
        }

        /// <summary>
        /// Lets a caller supply the facade instead of the built-in RegistryFacade.
        /// </summary>
        public Registry(IRegistryFacade registryFacade)
        {
            this.registryFacade = registryFacade;
        }

        public RegistryMessage GetMessages()
        {
            Logger.Info("Retrieving RegistryMessage.", TraceCategory);

            try
            {
                return registryFacade.GetMessages();
            }
            catch (Exception ex)
            {
                Logger.Error("An error has occurred while retrieving the messages: {0}.", TraceCategory, ex.ToString());
                // The full exception text goes only to the log; the fault sent to the client
                // carries just the exception's message as its reason.
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.UnexpectedProblem), ex.Message);
            }
        }
    }
}
