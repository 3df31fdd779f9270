/*
 * Connects a server's endpoint-security agents to host code and sends commands to single devices.
 * The constructor builds an Agent and an EndPointSecurityAgent on the base class's Server and
 * subscribes private handlers to their events. Those handlers log each request and pass it on to
 * the public delegate fields, returning null when no delegate is attached. Each command method
 * goes through SendTo, which aims the shared epsAgent at one controller and device. It then turns
 * each AgentResult into a value, or throws a fault at the first failed result. Dispose
 * unsubscribes the handlers and disposes both agents.
 */
using System;
using AgentFramework;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    public class EndPointSecurityController : ControllerBase, IEndPointSecurityController
    {
        #region variables, enums, delegates and events
        /// <summary>
        /// Category argument passed to every Logger call in this class.
        /// </summary>
        private const string CAT = "ControllerWrapper";
        /// <summary>
        /// Answers license requests from agents through OnEndPointSecurityLicense.
        /// </summary>
        private Agent agent;
        /// <summary>
        /// Serves settings requests and log uploads, and runs every command; one instance is reused
        /// by all commands.
        /// </summary>
        private EndPointSecurityAgent epsAgent;
        /// <summary>
        /// Guards epsAgent's Destination and agentDestinations while SendTo writes them and starts
        /// a command.
        /// </summary>
        private readonly object commandLock = new object();
        /// <summary>
        /// Set by Dispose(bool) so that later calls skip the cleanup.
        /// </summary>
        private bool disposed;

        public delegate Agent.AgentLicense<EndPointSecurityLicense> GetEndPointSecurityLicenseCallback(Guid controller, string agentId, string agentKnownName);
        public delegate TimedSettings<EndPointSecuritySettingsPolicy> GetEndPointSecuritySettingsCallback(Guid controller, string agentId, string agentKnownName, string userName, string domainName);
        public delegate void EndPointSecurityAgentLogsCallback(Guid controller, List<EndPointSecurityAgent.AgentLogsItem> logs);

        /// <summary>
        /// Left null, OnSettingsRequest hands null back to the requesting agent.
        /// </summary>
        public GetEndPointSecuritySettingsCallback OnGetEndPointSecuritySettings;
        /// <summary>
        /// Left null, OnEndPointSecurityLicense hands null back to the requesting agent.
        /// </summary>
        public GetEndPointSecurityLicenseCallback OnGetEndPointSecurityLicense;
        /// <summary>
        /// Left null, received agent logs are only counted in the log and then dropped.
        /// </summary>
        public EndPointSecurityAgentLogsCallback OnEndPointSecurityAgentLogs;
        #endregion

        /// <summary>
        /// The base class receives a new AgentService over server, and both agents are then built
        /// on the resulting Server; the handlers are subscribed here and removed again in
        /// Dispose(bool).
        /// </summary>
        public EndPointSecurityController(CancellationTokenSource cancellationToken, CommServerHost server)
            : base(cancellationToken, new AgentService(server))
        {
            this.agent = new Agent(this.Server);
            this.agent.OnGetEndPointSecurityLicense += this.OnEndPointSecurityLicense;
            this.epsAgent = new EndPointSecurityAgent(this.Server);
            this.epsAgent.OnGetEndPointSecuritySettings += this.OnSettingsRequest;
            this.epsAgent.AgentLogsEvent += this.OnAgentLogsHandler;
        }

        private void OnAgentLogsHandler(Guid controllerClient, List<EndPointSecurityAgent.AgentLogsItem> logs)
        {
            // logs must not be null, because Count is read before the list is forwarded.
            Logger.Info("OnAgentLogsHandler: Logs count: {0}", CAT, logs.Count);
            OnEndPointSecurityAgentLogs?.Invoke(controllerClient, logs);
        }

        #region private methods
        /// <summary>
        /// Whatever the host callback returns goes back to the agent unchanged.
        /// </summary>
        public Agent.AgentLicense<EndPointSecurityLicense> OnEndPointSecurityLicense(Guid controllerClient, string agentId, string agentKnownName)
        {
            Logger.Info("OnEndPointSecurityLicense: EndPointSecurity license check requested on agent {0}", CAT, agentKnownName);
            return OnGetEndPointSecurityLicense?.Invoke(controllerClient, agentId, agentKnownName);
        }

        private TimedSettings<EndPointSecuritySettingsPolicy> OnSettingsRequest(Guid controller, string agentId, string agentKnownName,
            string userName, string domainName)
        {
            Logger.Info("OnSettingsRequest: Agent on device {0} requested policy for userName: {1}, domainName: {2}", CAT, agentKnownName, userName, domainName);
            return OnGetEndPointSecuritySettings?.Invoke(controller, agentId, agentKnownName, userName, domainName);
        }
        #endregion

        /// <summary>
        /// Sets the destination and device list on the shared epsAgent and starts the command.
        /// commandLock keeps other commands from changing them until the request has read them,
        /// which it does before it first waits. Clearing the list first means the command goes
        /// only to deviceName.
        /// </summary>
        private Task<T> SendTo<T>(Guid controller, string deviceName, Func<Task<T>> command)
        {
            lock (commandLock)
            {
                this.epsAgent.Destination = controller;
                this.epsAgent.agentDestinations.Clear();
                this.epsAgent.agentDestinations.Add(deviceName);
                return command();
            }
        }

        #region IEndPointSecurityController
        /// <summary>
        /// Returns one string per successful agent result, in result order; a null result set gives
        /// an empty list.
        /// </summary>
        public async Task<List<string>> NotifyPolicyChange(string policyGuid, Guid controller, string deviceName)
        {
            List<string> retVal = new List<string>();
            IList<AgentResult> results;

            try
            {
                // The epsAgent instance is shared by every command method, so each one sets its
                // destination and device list through SendTo.
                results = await SendTo(controller, deviceName, () => this.epsAgent.NewSettings(policyGuid, CancellationToken.Token));
            }
            catch (Exception ex)
            {
                Logger.Error("NotifyPolicyChange: {0}", CAT, ex.ToString());
                // Rethrows after logging so the caller still sees the send failure.
                throw ex;
            }

            if (results != null)
            {
                foreach (var item in results)
                {
                    // The first failed result logs and throws, so strings gathered from earlier
                    // results are discarded; with three results where the second fails, no list is
                    // returned.
                    if (item.Succeded)
                    {
                        retVal.Add(item.Get<string>());
                    }
                    else
                    {
                        Logger.Error("NotifyPolicyChange: Agent {0} returned error code: {1}. Error: {2}", CAT, 
                            item.Name, item.ErrorCode.ToString(), item.Get<string>());
                        // The value returned by ThrowAsFault for this result is thrown here, which
                        // ends the loop.
                        throw ExceptionHelper.ThrowAsFault<WrapperEndPointSecurityException>(ExceptionHelper.ConvertEpc(item));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each successful payload is a string holding the numeric debug level.
        /// </summary>
        public async Task<List<DebugLevel>> GetEndPointSecurityDebugLevel(Guid controller, string deviceName)
        {
            List<DebugLevel> retVal = new List<DebugLevel>();
            List<AgentResult> results;

            try
            {
                results = await SendTo(controller, deviceName, () => this.epsAgent.GetDebugLevel(CancellationToken.Token));
            }
            catch (Exception ex)
            {
                Logger.Error("GetEndPointSecurityDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (var item in results)
                {
                    if (item.Succeded)
                    {
                        // Convert.ToInt32 turns "2" into (DebugLevel)2, throws FormatException on
                        // non-numeric text and gives 0 for a null string; the enum cast does not
                        // check that the number is a defined member.
                        retVal.Add((DebugLevel)Convert.ToInt32(item.Get<string>()));
                    }
                    else
                    {
                        Logger.Error("GetEndPointSecurityDebugLevel: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            item.Name, item.ErrorCode.ToString(), item.Get<string>());
                        throw ExceptionHelper.ThrowAsFault<WrapperEndPointSecurityException>(ExceptionHelper.ConvertEpc(item));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// level is sent to the device, and each agent's string reply is collected in result order.
        /// </summary>
        public async Task<List<string>> SetEndPointSecurityDebugLevel(Guid controller, string deviceName, DebugLevel level)
        {
            List<string> retVal = new List<string>();
            List<AgentResult> results;

            try
            {
                results = await SendTo(controller, deviceName, () => this.epsAgent.SetDebugLevel(level, CancellationToken.Token));
            }
            catch (Exception ex)
            {
                Logger.Error("SetEndPointSecurityDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (AgentResult item in results)
                {
                    if (item.Succeded)
                    {
                        retVal.Add(item.Get<string>());
                    }
                    else
                    {
                        Logger.Error("SetEndPointSecurityDebugLevel: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            item.Name, item.ErrorCode.ToString(), item.Get<string>());
                        throw ExceptionHelper.ThrowAsFault<WrapperEndPointSecurityException>(ExceptionHelper.ConvertEpc(item));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each successful payload is a byte array of debug-log data; one entry per successful
        /// result.
        /// </summary>
        public async Task<List<byte[]>> CollectEndPointSecurityDebugLogs(Guid controller, string deviceName)
        {
            List<byte[]> retVal = new List<byte[]>();
            List<AgentResult> results = null;

            try
            {
                results = await SendTo(controller, deviceName, () => this.epsAgent.CollectDebugLogs(CancellationToken.Token));
            }
            catch (Exception ex)
            {
                Logger.Error("CollectEndPointSecurityDebugLogs: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
            {
                foreach (AgentResult item in results)
                {
                    if (item.Succeded)
                    {
                        retVal.Add(item.Get<byte[]>());
                    }
                    else
                    {
                        // The error detail is read as a string, even though successful payloads
                        // here are byte arrays.
                        Logger.Error("CollectEndPointSecurityDebugLogs: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            item.Name, item.ErrorCode.ToString(), item.Get<string>());
                        throw ExceptionHelper.ThrowAsFault<WrapperEndPointSecurityException>(ExceptionHelper.ConvertEpc(item));
                    }
                }
            }
            return retVal;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Cleanup is done here, so the finalizer is suppressed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is released; otherwise each agent is detached from this
        /// controller's handlers before it is disposed, so neither calls back into this object
        /// while it is torn down.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.agent != null)
                    {
                        this.agent.OnGetEndPointSecurityLicense -= this.OnEndPointSecurityLicense;
                        this.agent.Dispose();
                    }

                    if (this.epsAgent != null)
                    {
                        this.epsAgent.OnGetEndPointSecuritySettings -= this.OnSettingsRequest;
                        this.epsAgent.AgentLogsEvent -= this.OnAgentLogsHandler;
                        this.epsAgent.Dispose();
                    }
                }
            }
            this.disposed = true;
        }
        #endregion
    }
}
