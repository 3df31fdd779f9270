/*
 * Connects a controller host to remote antivirus agents in both directions. The two agent objects
 * built in the constructor raise requests for licenses, settings policies, newly added list items
 * and subagent status. Each request is logged and handed to one of the public callback fields,
 * which the owner must set. Outgoing commands all use the single shared avAgent: its target
 * controller and device are set under commandLock before the command starts. Most command methods
 * then turn the per-agent results into a list and throw a WrapperAntivirusException fault at the
 * first failed result. Dispose detaches every handler and disposes both agent objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Security;
using System.Security.Authentication;
using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.Authentication.Base;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.ControllerWrapper.Controllers;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    /// Implements IDaldarioController on top of ControllerBase. The constructor passes the
    /// cancellation source to the base, and every command here forwards CancellationToken.Token to
    /// avAgent.
    /// </summary>
    public class DaldarioController : ControllerBase, IDaldarioController
    {
        /// <summary>
        /// Passed as the second argument of every Logger call in this class, ahead of the format
        /// arguments.
        /// </summary>
        private const string CAT = "ControllerWrapper";
        /// <summary>
        /// Used only to receive agents' license requests; no outgoing command goes through it.
        /// </summary>
        private Agent agent = null;
        /// <summary>
        /// The one antivirus agent object shared by every command method and the source of the
        /// settings, added-items and status callbacks. Its Destination and agentDestinations are
        /// per-call state that each command overwrites.
        /// </summary>
        private AntivirusAgent avAgent = null;
        /// <summary>
        /// Guards avAgent's destination state so two concurrent commands cannot interleave their
        /// target assignments.
        /// </summary>
        private readonly object commandLock = new object();

        /// <summary>
        /// The callback signatures mirror the agent-side ones, so the wrapper only logs and
        /// forwards. The fields are public and invoked directly, so each must be assigned before
        /// the matching request arrives; invoking a null delegate throws NullReferenceException.
        /// </summary>
        public delegate Agent.AgentLicense<AntivirusLicense> GetAntivirusLicenseCallback(Guid controller, string agentId, string agentKnownName);
        public GetAntivirusLicenseCallback OnGetAntivirusLicense;

        /// <summary>
        /// The policy id and timestamp from the agent pass through unchanged, and the owner decides
        /// which TimedSettings to return.
        /// </summary>
        public delegate TimedSettings<AntivirusSettingsPolicy> GetAntivirusSettingsCallback(Guid controller, string agentId, string agentKnownName, string policyId, DateTime timestamp);
        public GetAntivirusSettingsCallback OnGetAntivirusSettings;

        public delegate void ItemsAddedCallback(Guid controller, string agentId, string agentKnownName, List<AntivirusAgent.AddedListItem> addedItems);
        public ItemsAddedCallback OnItemsAdded;

        /// <summary>
        /// Unlike the other callbacks, this one receives no agent id; OnStatusChanged forwards only
        /// the controller id, agent name and status.
        /// </summary>
        public delegate void StatusChangeCallback(Guid controllerId, string agentKnownName, AntivirusAgent.SubagentStatus status);
        public StatusChangeCallback OnStatusChange;


        /// <summary>
        /// The base class gets its own AgentService over the server, while the two agent objects
        /// below are built on Server. Handlers are attached here and detached in Dispose, so each
        /// += must keep a matching -= there.
        /// </summary>
        public DaldarioController(System.Threading.CancellationTokenSource cancellationToken,
            CommServerHost server) : base(cancellationToken, new AgentService(server))
        {
            this.agent = new Agent(Server);
            agent.OnGetAntivirusLicense += new Agent.AntivirusLicenseCallback(OnGetAvLicense);

            // Its settings request arrives through a callback delegate, while added items and
            // status changes arrive as events.
            this.avAgent = new AntivirusAgent(Server);
            avAgent.OnGetAntivirusSettings += new AntivirusAgent.GetAntivirusSettingsCallback(OnSettingsRequest);
            avAgent.AddedItemsEvent += new AntivirusAgent.ItemsAddedEventHandler(OnAddedItems);
            avAgent.StatusChangedEvent += new AntivirusAgent.StatusChangedEventHandler(OnStatusChanged);
        }

        /// <summary>
        /// Public so it can serve as the Agent.AntivirusLicenseCallback; it returns whatever
        /// license the owner's callback returns, unchanged.
        /// </summary>
        public Agent.AgentLicense<AntivirusLicense> OnGetAvLicense(Guid controllerClient, string agentId, string agentKnownName)
        {
            Logger.Info("OnGetAvLicense: AV license check requested on agent {0}", CAT, agentKnownName);
            return this.OnGetAntivirusLicense(controllerClient, agentId, agentKnownName);
        }

        /// <summary>
        /// Handler for avAgent's AddedItemsEvent; it unpacks ClientInfo into the controller id,
        /// agent id and agent name that the public callback expects.
        /// </summary>
        void OnAddedItems(ClientInfo clientInfo, List<AntivirusAgent.AddedListItem> addedItems)
        {
            Logger.Info("OnAddedItems: A threat has been detected on agent {0}", CAT, clientInfo.agentName);
            this.OnItemsAdded(clientInfo.controllerId, clientInfo.agentId, clientInfo.agentName, addedItems);
        }

        /// <summary>
        /// Handler for avAgent's StatusChangedEvent; the status object is passed on as received.
        /// </summary>
        void OnStatusChanged(ClientInfo clientInfo, AntivirusAgent.SubagentStatus subagentStatus)
        {
            Logger.Info("OnStatusChanged: Antivirus subagent status change on agent {0}", CAT, clientInfo.agentName);
            this.OnStatusChange(clientInfo.controllerId, clientInfo.agentName, subagentStatus);
        }

        /// <summary>
        /// Registered as avAgent's settings callback, so its return value is exactly what avAgent's
        /// callback receives.
        /// </summary>
        private TimedSettings<AntivirusSettingsPolicy> OnSettingsRequest(Guid controller, string agentId, string agentKnownName, string policyId, DateTime timestamp)
        {
            Logger.Info("OnSettingsRequest: Agent on device {0} requested policy having GUID {1}", CAT, agentKnownName, policyId);
            return this.OnGetAntivirusSettings(controller, agentId, agentKnownName, policyId, timestamp);
        }

        /// <summary>
        /// Sets Destination and agentDestinations on the shared avAgent and starts the command.
        /// commandLock keeps other commands from changing them until the request has read them,
        /// which it does before it first waits.
        /// </summary>
        private Task<T> SendTo<T>(Guid controller, string deviceName, Func<Task<T>> command)
        {
            lock (commandLock)
            {
                avAgent.Destination = controller;
                this.avAgent.agentDestinations.Clear();
                this.avAgent.agentDestinations.Add(deviceName);
                // command() runs inside the lock only up to its first await. The returned Task is
                // awaited by the caller after the lock is released.
                return command();
            }
        }

        /// <summary>
        /// Notify agents about the setting changes.
        /// </summary>
        /// <param name="policyGuid">The policy update notification.</param>
        public async Task<List<String>> NotifyPolicyChange(string policyGuid, Guid controller, string deviceName)
        {
            // Collects one string per successful agent result, in the order avAgent returned them.
            var retVal = new List<String>();
            // Stays null if the command throws. A null result set from avAgent is treated as no
            // results and yields an empty list.
            IList<AgentResult> results = null;

            try
            {
                // Every command goes through SendTo, so the request reaches only this controller
                // and device.
                // The call honours the controller-wide cancellation token, so shutting the
                // controller down cancels pending notifications.
                results = await SendTo(controller, deviceName, () => this.avAgent.NewSettings(policyGuid, this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                Logger.Error("NotifyPolicyChange: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<String>());
                    }
                    else
                    {
                        Logger.Error("NotifyPolicyChange: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());

                        // The first failed result stops the loop, and strings already gathered
                        // from earlier agents are discarded. For example, with two results,
                        // success then failure, the caller gets the WrapperAntivirusException and
                        // no list.
                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }

        /// <summary>
        /// Enable or disable protection status. 
        /// </summary>
        /// <param name="deviceName">The device name.</param>
        /// <param name="enableValue">Enable/disable value.</param>
        public async Task EnableProtection(Guid controller, String deviceName, Boolean enableValue)
        {
            try
            {
                Logger.Info("EnableProtection for '{0}' - {1}", CAT, deviceName, enableValue);
                // Same destination assignment as SendTo, done under commandLock so it cannot
                // interleave with a command being sent.
                lock (commandLock)
                {
                    avAgent.Destination = controller;
                    this.avAgent.agentDestinations.Clear();
                    this.avAgent.agentDestinations.Add(deviceName);
                }

                await Task.Delay(1);
            }
            catch (Exception ex)
            {
                Logger.Error("EnableProtection: {0}", CAT, ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Gets the daldario debug level.
        /// </summary>
        /// <param name="controller">Controller that is used to connect to comm server</param>
        /// <param name="deviceName">Device name used to locate and connect to correct agent.</param>
        /// <returns></returns>
        public async Task<List<DebugLevel>> GetDaldarioDebugLevel(Guid controller, string deviceName)
        {
            List<DebugLevel> retVal = new List<DebugLevel>();
            IList<AgentResult> results = null;

            try
            {
                results = await SendTo(controller, deviceName, () => this.avAgent.GetDebugLevel(this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                Logger.Error("GetDaldarioDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        // Each agent answers with its level as text, which is parsed as an integer
                        // and cast, so "2" becomes (DebugLevel)2. A non-numeric string makes
                        // Convert.ToInt32 throw FormatException, which is not caught here; a null
                        // string gives 0.
                        retVal.Add((DebugLevel)Convert.ToInt32(result.Get<String>()));
                    }
                    else
                    {
                        Logger.Error("GetDaldarioDebugLevel: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());

                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }

        /// <summary>
        /// Sets the daldario debug level.
        /// </summary>
        /// <param name="controller">Controller that is used to connect to comm server</param>
        /// <param name="deviceName">Device name used to locate and connect to correct agent.</param>
        /// <param name="level">New level to be set.</param>
        /// <returns></returns>
        public async Task<List<String>> SetDaldarioDebugLevel(Guid controller, String deviceName, DebugLevel level)
        {
            var retVal = new List<String>();            
            IList<AgentResult> results = null;

            try
            {
                // level is captured by the lambda, so the value passed in is what the command
                // carries to the device in agentDestinations.
                results = await SendTo(controller, deviceName, () => this.avAgent.SetDebugLevel(level, this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                Logger.Error("SetDaldarioDebugLevel: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<String>());
                    }
                    else
                    {
                        Logger.Error("SetDaldarioDebugLevel: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());

                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }

        public async Task<List<Byte[]>> CollectDaldarioDebugLogs(Guid controller, string deviceName)
        {
            // One byte array per successful agent, returned in result order.
            var retVal = new List<Byte[]>();            
            IList<AgentResult> results = null;

            try
            {
                results = await SendTo(controller, deviceName, () => this.avAgent.CollectDebugLogs(this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so the caller receives the error.
                Logger.Error("CollectDaldarioDebugLogs: {0}", CAT, ex.ToString());
                throw ex;
            }

            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<Byte[]>());
                    }
                    else
                    {
                        // Successes are read as Byte[], but the error detail of a failed result is
                        // still read with Get<String>.
                        Logger.Error("CollectDaldarioDebugLogs: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());
                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }

        /// <summary>
        /// Get Daldario definitions updates.
        /// </summary>
        /// <param name="deviceName">The agent's name.</param>
        /// <returns></returns>
        public async Task<List<String>> UpdateDaldarioDefinitions(Guid controller, string deviceName)
        {
            var retVal = new List<String>();           
            IList<AgentResult> results = null;

            try
            {
                // Unlike the other commands, the result loop sits inside the try. The exception
                // thrown for a failed agent result therefore also passes through the catch clauses
                // below.
                results = await SendTo(controller, deviceName, () => this.avAgent.Update(this.CancellationToken.Token));

                if (results != null)
                    foreach (var result in results)
                    {
                        if (result.Succeded)
                        {
                            retVal.Add(result.Get<String>());
                        }
                        else
                        {
                            Logger.Error("UpdateDaldarioDefinitions: Agent {0} returned error code: {1}. Error: {2}", CAT,
                                result.Name, result.ErrorCode.ToString(), result.Get<String>());

                            throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                        }
                    }
            }
            catch (DerivedAgentException<AntivirusErrorCode> ex)
            {
                // A DerivedAgentException<AntivirusErrorCode> is rethrown without being logged
                // here.
                throw ex;
            }
            catch (OperationCanceledException)
            {
                // Cancellation, including a controller shutdown through CancellationToken, is
                // rethrown with throw; and is not logged as an error.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged here. That includes a failed result's fault
                // whenever it is not a DerivedAgentException<AntivirusErrorCode>, so such a
                // failure can appear in the log twice.
                Logger.Error("UpdateDaldarioDefinitions: {0}", CAT, ex.ToString());
                throw ex;
            }

            return retVal;
        }

        /// <summary>
        /// Start quick scan at the agent end.
        /// </summary>
        /// <param name="deviceName">The agent's name.</param>
        /// <returns></returns>
        public async Task<List<String>> QuickScan(Guid controller, string deviceName)
        {
            var retVal = new List<String>();
            IList<AgentResult> results = null;

            try
            {
                results = await SendTo(controller, deviceName, () => this.avAgent.QuickScan(this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                // Unlike the methods above, an exception from sending the command is rethrown
                // without being logged; only failed agent results are logged.
                throw ex;
            }


            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<String>());
                    }
                    else
                    {
                        Logger.Error("QuickScan: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());

                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }

        /// <summary>
        /// Start quick scan at the agent end.
        /// </summary>
        /// <param name="deviceName">The agent's name.</param>
        /// <returns></returns>
        public async Task<List<Byte[]>> QuickScanBytes(Guid controller, string deviceName)
        {
            var retVal = new List<Byte[]>();
            IList<AgentResult> results = null;

            try
            {
                // Sends the same QuickScan command as QuickScan; only the reading of successful
                // results differs, as Byte[] instead of String.
                results = await SendTo(controller, deviceName, () => this.avAgent.QuickScan(this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                throw ex;
            }


            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<Byte[]>());
                    }
                    else
                    {
                        Logger.Error("QuickScanBytes: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());

                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }


        /// <summary>
        /// Start full scan at the agent end.
        /// </summary>
        /// <param name="deviceName">The agent's name.</param>
        /// <returns></returns>
        public async Task<List<String>> FullScan(Guid controller, string deviceName)
        {
            var retVal = new List<String>();
            IList<AgentResult> results = null;

            try
            {
                results = await SendTo(controller, deviceName, () => this.avAgent.FullScan(this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                throw ex;
            }


            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<String>());
                    }
                    else
                    {
                        Logger.Error("FullScan: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());

                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }


        /// <summary>
        /// Start full scan at the agent end.
        /// </summary>
        /// <param name="deviceName">The agent's name.</param>
        /// <returns></returns>
        public async Task<List<Byte[]>> FullScanBytes(Guid controller, string deviceName)
        {
            var retVal = new List<Byte[]>();
            IList<AgentResult> results = null;

            try
            {
                // Sends the same FullScan command as FullScan, with successful results read as
                // Byte[].
                results = await SendTo(controller, deviceName, () => this.avAgent.FullScan(this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                throw ex;
            }


            if (results != null)
                foreach (var result in results)
                {
                    if (result.Succeded)
                    {
                        retVal.Add(result.Get<Byte[]>());
                    }
                    else
                    {
                        Logger.Error("FullScanBytes: Agent {0} returned error code: {1}. Error: {2}", CAT,
                            result.Name, result.ErrorCode.ToString(), result.Get<String>());

                        throw result.ConvertAntivir().ThrowAsFault<WrapperAntivirusException>();
                    }
                }

            return retVal;
        }

        /// <summary>
        /// Quarantine operation at the agent end.
        /// </summary>
        /// <param name="deviceName">The agent's name.</param>
        /// <param name="operation">Operation type</param>
        /// <param name="listType">List type</param>
        /// <param name="daldarioId">The daldario Id</param>
        /// <returns></returns>
        public async Task<List<AntivirusAgent.AddedListItem>> QuarantineOperation(Guid controller, string deviceName, String daldarioId, AntivirusAgent.ListType listType, AntivirusAgent.QuarantineOperations operation)
        {
            // The list comes straight from avAgent without the per-agent result loop. No
            // WrapperAntivirusException is raised here, and a null from avAgent reaches the caller
            // as null.
            List<AntivirusAgent.AddedListItem> retVal = null;

            try
            {
                // The device name goes both into agentDestinations and as an explicit argument.
                // The item is identified by daldarioId within the given listType.
                retVal = await SendTo(controller, deviceName, () => this.avAgent.QuarantineOperation(deviceName, operation, listType, daldarioId, this.CancellationToken.Token));
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retVal;
        }

        #region IDisposable implementation

        /// <summary>
        /// Set at the end of the first Dispose call, so later calls return at once.
        /// </summary>
        private bool disposed = false;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed) return;
            // With disposing false only the flag is set; the agent objects are touched only on the
            // explicit Dispose path.
            if (disposing)
            {
                if (this.agent != null)
                {
                    // A newly created delegate over the same target and method compares equal to
                    // the one added in the constructor, so this removes that subscription.
                    this.agent.OnGetAntivirusLicense -= new Agent.AntivirusLicenseCallback(this.OnGetAvLicense);
                    this.agent.Dispose();
                }

                if (this.avAgent != null)
                {
                    // Each handler is removed before its agent object is disposed, undoing the
                    // constructor's subscriptions one for one.
                    this.avAgent.OnGetAntivirusSettings -= this.OnSettingsRequest;
                    this.avAgent.AddedItemsEvent -= this.OnAddedItems;
                    this.avAgent.StatusChangedEvent -= this.OnStatusChanged;
                    this.avAgent.Dispose();
                }
            }
            this.disposed = true;
        }

        #endregion

    }
}
