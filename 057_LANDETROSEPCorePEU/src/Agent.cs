using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Core.PEU.Interfaces;
using System.Collections.Concurrent;
using LANDETRO.Common;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using LANDETRO.SEP.Core.PEU.Facade;
using API = LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.ControllerManager.Base;

namespace LANDETRO.SEP.Core.PEU
{
    public class Agent : WCFJobService, API.IAgent, IDisposable
    {
        private IAgentFacade agentFacade;

        /// <summary>
        /// Hides the base Category with this service's own value; Init copies it into TraceCategory
        /// before base.Init runs.
        /// </summary>
        new private static string Category = "PEUAgent";            
                
        /// <summary>
        /// Called only to initialize the service
        /// </summary>
        public override bool Init(string configDir)
        {
            //Needed to know which logger to use
            TraceCategory = Category;

            return base.Init(configDir);
        }

        /// <summary>
        /// This method is called when we are shutting down        
        /// </summary>
        public override void UnInit()
        {
            base.UnInit();
        }

        public Agent()
        {
            this.agentFacade = new AgentFacade();
        }

        public Agent(IAgentFacade agentFacade)
        {
            // A null facade falls back to a new AgentFacade, so agentFacade is never null after
            // this constructor.
            this.agentFacade = (agentFacade == null) ? new AgentFacade() : agentFacade;
        }

        /// <summary>
        /// This constructor sets only JobManager and leaves agentFacade unassigned, so
        /// GetAgentCommunicationSettings and GetAgentInstaller need one of the other constructors.
        /// </summary>
        public Agent(IJobManager jobManager)
        {
            JobManager = jobManager;
        }

        #region public functions

        /// <summary>
        /// Sends the ShutdownDevice job to the PEU 
        /// </summary>
        /// <param name="deviceName"> the device name</param>
        /// <param name="forced">force shutdown </param>
        /// <param name="minutes">Number of minutes to wait before restart/shutdown</param>
        /// <param name="headerText"> message header test</param>
        /// <param name="messageText">the text which will be added to the notification</param>
        /// <param name="tenantName">the tenant name which contains the device</param>
        /// <returns>the ticket id or throw an exception </returns>
        public SEPJobTicket ShutdownDevice(string deviceName, bool forced, int minutes, string headerText, string messageText, string tenantName)
        {
            Logger.Info("ShutdownDevice: Device [{0}], Message [{1}]>>",Category, deviceName, messageText);
            SEPJobTicket msgTicket = null;
            try
            {
                // Shutdown uses the same SEPJobRebootArgs as RebootDevice; only the job type tells
                // the two apart.
                SEPJob newJob = new SEPJob(SEPJobType.ShutdownDevice, (int)SEPPEUPriority.Medium, new SEPJobRebootArgs(deviceName, forced, minutes, headerText, messageText, tenantName));            
                msgTicket = JobManager.EnqueueJob(newJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("ShutdownDevice: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("ShutdownDevice: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            // EnqueueJob may return null; the log shows "null" instead of dereferencing it, and
            // the null ticket is still returned to the caller.
            Logger.Info("ShutdownDevice: Job submitted with ID [{0}] <<", Category, msgTicket == null ? "null" : msgTicket.Id);
            return msgTicket;
        }

        /// <summary>
        /// Sends the check agent job to the PEU 
        /// </summary>
        /// <param name="deviceName">the device name</param>
        /// <param name="tenantName">the tenant name which contains the device</param>
        /// <returns>the ticket id or throw an exception</returns>
        public SEPJobTicket CheckAgent(string deviceName, string tenantName)
        {
            Logger.Info("CheckAgent: Device [{0}], Tenant [{1}]>>", Category, deviceName, tenantName);
            SEPJobTicket msgTicket = null;
            try
            {
                // The true flag is the same value InstallAgent passes, yet here it goes into an
                // UpdateAgentSettings job at Medium priority.
                SEPJobChangeArgs jobArgs = new SEPJobChangeArgs(deviceName, tenantName, true);
                SEPJob newJob = new SEPJob(SEPJobType.UpdateAgentSettings, (int)SEPPEUPriority.Medium, jobArgs);
                msgTicket = JobManager.EnqueueJob(newJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("CheckAgent: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("CheckAgent: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            Logger.Info("CheckAgent: Job submitted with ID [{0}] <<", Category, msgTicket == null ? "null" : msgTicket.Id);
            return msgTicket;
        }

        /// <summary>
        /// Sends the reboot job to the PEU 
        /// </summary>
        /// <param name="deviceName"> the device name</param>
        /// <param name="forced">force shutdown </param>
        /// <param name="minutes">Number of minutes to wait before restart/shutdown</param>
        /// <param name="headerText"> message header test</param>
        /// <param name="messageText">the text which will be added to the notification</param>
        /// <param name="tenantName">the tenant name which contains the device</param>
        /// <returns>the ticket id or throw an exception </returns>
        public SEPJobTicket RebootDevice(string deviceName, bool forced, int minutes, string headerText, string messageText, string tenantName)
        {
            Logger.Info("RebootDevice: Device [{0}], Message [{1}]>>", Category, deviceName, messageText);
            SEPJobTicket msgTicket = null;
            try
            {
                SEPJob newJob = new SEPJob(SEPJobType.RebootDevice, (int)SEPPEUPriority.Medium, new SEPJobRebootArgs(deviceName, forced, minutes, headerText, messageText, tenantName));
                msgTicket = JobManager.EnqueueJob(newJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("RebootDevice: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("RebootDevice: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            Logger.Info("RebootDevice: Job submitted with ID [{0}] <<", Category, msgTicket == null ? "null" : msgTicket.Id);
            return msgTicket;
        }

        /// <summary>
        /// Sends message to the PEU 
        /// </summary>
        /// <param name="deviceName"> the device name</param>
        /// <param name="messageText">the message string</param>
        /// <param name="tenantName">the tenant name which contains the device</param>
        /// <returns>the ticket id or throw an exception </returns>

        public SEPJobTicket SendMessage(string deviceName, string messageText, string tenantName)
        {
            // The full message text is written to the info log.
            Logger.Info("SendMessage: Device [{0}], Message [{1}]>>", Category, deviceName, messageText);
            SEPJobTicket msgTicket = null;
            try
            {
                // Messages are queued at High priority, above the Medium used for reboot, shutdown
                // and agent checks.
                SEPJob newJob = new SEPJob(SEPJobType.ServiceMessage, (int)SEPPEUPriority.High, new SEPJobMessageArgs(deviceName, messageText, tenantName));
                msgTicket = JobManager.EnqueueJob(newJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("SendMessage: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("SendMessage: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            Logger.Info("SendMessage: Job submitted with ID [{0}] <<", Category, msgTicket == null ? "null" : msgTicket.Id);
            return msgTicket;
        }

        /// <summary>
        /// Sends install agent job to the PEU 
        /// </summary>
        /// <param name="deviceName">the device name</param>
        /// <param name="username"> username for installation </param>
        /// <param name="password">the password for installation</param>
        /// <param name="tenantName">the tenant name which contains the device</param>
        /// <returns>the ticket id or throw an exception</returns>
        public SEPJobTicket InstallAgent(string deviceName, string username, string password, string tenantName)
        {
            // The credentials are not logged.
            Logger.Info("InstallAgent: Tenant [{0}], Device [{1}]>>", Category, tenantName, deviceName);

            SEPJobTicket ticket = null;
            try
            {
                // Install is queued as a delayed UpdateDevice job with true; UninstallAgent queues
                // the same job type with false. The username and password are not passed into the
                // job.
                SEPJob deviceUpdateJob = new SEPDelayedJob(SEPJobType.UpdateDevice, new SEPJobChangeArgs(deviceName, tenantName, true));
                ticket = JobManager.EnqueueJob(deviceUpdateJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("InstallAgent: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("InstallAgent: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            Logger.Info("InstallAgent: Job submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);
            return ticket;
        }

        /// <summary>
        /// Sends uninstall agent job to the PEU 
        /// </summary>
        /// <param name="deviceName">the device name</param>
        /// <param name="username"> username for installation </param>
        /// <param name="password">the password for installation</param>
        /// <param name="tenantName">the tenant name which contains the device</param>
        /// <returns>the ticket id or throw an exception</returns>
        public SEPJobTicket UninstallAgent(string deviceName, string username, string password, string tenantName)
        {
            Logger.Info("UninstallAgent: Tenant [{0}], Device [{1}]>>", Category, tenantName, deviceName);

            SEPJobTicket ticket = null;
            try
            {
                // Differs from InstallAgent only in the false flag; the job type is UpdateDevice
                // for both.
                SEPJob deviceUpdateJob = new SEPDelayedJob(SEPJobType.UpdateDevice, new SEPJobChangeArgs(deviceName, tenantName, false));
                ticket = JobManager.EnqueueJob(deviceUpdateJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("UninstallAgent: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("UninstallAgent: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            Logger.Info("UninstallAgent: Job submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);
            return ticket;
        }

        /// <summary>
        /// Sends install service(s) with agent to the PEU 
        /// </summary>
        /// <param name="deviceName">the device name</param>
        /// <param name="tenantName">the tenant name which contains the new service</param>
        /// <returns>the ticket id or throw an exception</returns>
        public SEPJobTicket InstallAgentAndServices(List<SEPPEUServiceType> services, string deviceName, string tenantName)
        {
            Logger.Info("InstallAgentAndServices: Tenant [{0}], Device [{1}]>>", Category, tenantName, deviceName);
            // services must not be null: ForEach runs before the try block, so a null list throws
            // a NullReferenceException instead of a service fault.
            services.ForEach(service =>
            {
                Logger.Info("InstallAgentAndServices: service: {0}", Category, service.ToString());
            });

            SEPJobTicket msgTicket = null;
            try
            {
                // No priority is given here, unlike the reboot, shutdown and message jobs, so the
                // SEPJob constructor chooses it.
                SEPJob newJob = new SEPJob(SEPJobType.UpdateService, new SEPJobChangeServiceArgs(services, tenantName, deviceName, true));
                msgTicket = JobManager.EnqueueJob(newJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("InstallAgentAndServices: Failed with [{0}]", Category, ex.ToString());
                // This fault also carries the exception message as its reason text, which the
                // faults in the methods above do not set.
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("InstallAgentAndServices: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }
            Logger.Info("InstallAgentAndServices: Job submitted with ID [{0}] <<", Category, msgTicket == null ? "null" : msgTicket.Id);
            return msgTicket;
        }

        /// <summary>
        /// Sends InstallSubagent job to the PEU 
        /// </summary>
        public SEPJobTicket InstallService(SEPPEUServiceType service, string deviceName, string tenantName)
        {
            Logger.Info("InstallService: Tenant [{0}], Device [{1}], Service [{2}]>>", Category, tenantName, deviceName, service.ToString());

            SEPJobTicket ticket = null;
            try
            {
                // The single service is wrapped in a one-element list so it can use the same
                // argument type as InstallAgentAndServices.
                SEPJob newJob = new SEPJob(SEPJobType.InstallSubagent, new SEPJobChangeServiceArgs(new List<SEPPEUServiceType> { service }, tenantName, deviceName, true));
                ticket = JobManager.EnqueueJob(newJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("InstallService: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("InstallService: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            // This log line uses the name InstallSubagent, not InstallService, so a search by
            // method name will not find it.
            Logger.Info("InstallSubagent: Job submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);
            return ticket;
        }

        /// <summary>
        /// Sends UninstallSubagent job to the PEU 
        /// </summary>
        public SEPJobTicket UninstallService(SEPPEUServiceType service, string deviceName, string tenantName)
        {
            Logger.Info("UninstallService: Tenant [{0}], Device [{1}], Service [{2}]>>", Category, tenantName, deviceName, service.ToString());

            SEPJobTicket ticket = null;
            try
            {
                // The job type is InstallSubagent, as in InstallService; only the false flag marks
                // this as a removal.
                SEPJob newJob = new SEPJob(SEPJobType.InstallSubagent, new SEPJobChangeServiceArgs(new List<SEPPEUServiceType> { service }, tenantName, deviceName, false));
                ticket = JobManager.EnqueueJob(newJob);
            }
            catch (SEPPEUException ex)
            {
                Logger.Error("UninstallService: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(ex, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("UninstallService: Failed with [{0}]", Category, ex.ToString());
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }

            Logger.Info("UninstallService: Job submitted with ID [{0}] <<", Category, ticket == null ? "null" : ticket.Id);
            return ticket;
        }

        #endregion

        #region helper functions
        public AgentCommunicationSettings GetAgentCommunicationSettings(string controllerId)
        {
            Logger.Info("Get agent communication setting from controller {0}...", Category, controllerId);
            try
            {
                return this.agentFacade.GetAgentCommunicationSettings(controllerId);
            }
            catch(AggregateException ex)
            {
                // Returning true marks each inner exception as handled, so Handle only logs them
                // one by one and does not rethrow; the generic fault below is what the caller
                // gets.
                ex.Handle(e =>
                {
                    Logger.Error("Failed to get the agent communication settings for controller {0}: {1}", Category, controllerId, e.ToString());
                    return true;
                });
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }
        }

        public AgentInstallerResponse GetAgentInstaller(string controllerId)
        {
            Logger.Info("Get agent isntaller response from controller {0}...", Category, controllerId);
            try
            {
                return this.agentFacade.GetAgentInstaller(controllerId);
            }
            catch(AggregateException ex)
            {
                // Same handling as GetAgentCommunicationSettings: each inner exception is logged
                // and then one generic PEUError fault is thrown.
                ex.Handle(e =>
                {
                    Logger.Error("Failed to get the agent installer  for controller {0}: {1}", Category, controllerId, e.ToString());
                    return true;
                });
                throw new FaultException<SEPPEUException>(new SEPPEUException(SEPPEUErrorType.PEUError));
            }
        }
        #endregion

        /// <summary>
        /// Does nothing. It stays virtual so that subclasses can release their own resources
        /// through the standard dispose pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalisation. This class shows no finaliser, but a derived one would no
            // longer run after Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
