/*
 * Wraps calls from this process to the controller manager service for agent and subagent tasks on
 * a tenant's device: shutdown, reboot, messaging, install and uninstall, version and system-info
 * queries, and fetching communication settings and installers. Each method opens its own SEPClient
 * over IControllerManager, with one static callback shared by all of them, awaits the service task
 * and disposes the client when it ends. Faults go to IsAllowedException, which accepts only agent
 * or controller wrapper faults carrying event log ID 9103, looking inside AggregateException
 * wrappers. Accepted faults are swallowed or turned into a default result, and the other
 * exceptions that reach a filtering handler are rethrown to the caller.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.WCF.Client;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LANDETRO.SEP.Core.PEU
{
    public class AgentHelper
    {
        /// <summary>
        /// Category string passed to Logger.Info as the argument just before the format values.
        /// </summary>
        static readonly string CAT = "AgentHelper";
        /// <summary>
        /// Event log ID that IsAllowedException requires in a wrapper fault's detail before it
        /// treats that fault as allowed.
        /// </summary>
        private const int CommunicationsErrorEventId = 9103;
        /// <summary>
        /// One callback instance, built with three null arguments, is shared by every controller
        /// client this class creates, across all calls.
        /// </summary>
        private static ControllerCallback controllerCallback = new ControllerCallback(null, null, null);


        //Shutdown the agent
        public static async Task Shutdown(string tenantName, string deviceName, bool forced, int minutes, string headerText, string messageText)
        {
            // The client is created per call and disposed once the awaited task ends. A service
            // fault is rethrown inside the continuation by GetAwaiter().GetResult(), which throws
            // the original exception rather than an AggregateException, so the await surfaces that
            // fault and the catch below can test it.
            try
            {
                using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                {
                    //note: the task is async!
                    await controller.Client.Shutdown(tenantName, deviceName, forced, minutes, headerText, messageText).ContinueWith(task =>
                    {
                        if (task.IsFaulted) task.GetAwaiter().GetResult();
                    });
                }
            }
            catch (Exception ex)
            {
                // An allowed fault ends the shutdown quietly, so the caller sees the same result
                // as success; any other exception is rethrown with its stack intact.
                if (!IsAllowedException(ex)) { throw; }
            }
        }

        //Restarts the machine on which the agent is running
        public static async Task RebootDevice(string tenantName, string deviceName, bool forced, int minutes, string headerText = null, string messageText = null)
        {
            // Same call pattern as Shutdown; headerText and messageText are passed on as null when
            // the caller omits them.
            try
            {
                using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                {
                    //note: the task is async!
                    await controller.Client.Reboot(tenantName, deviceName, forced, minutes, headerText, messageText).ContinueWith(task =>
                    {
                        if (task.IsFaulted) task.GetAwaiter().GetResult();
                    });
                }
            }
            catch (Exception ex)
            {
                if (!IsAllowedException(ex)) { throw; }
            }
        }

        /// <summary>
        /// Sends messageText to the device through the controller, with the same handling as
        /// Shutdown: allowed faults are swallowed and others rethrown.
        /// </summary>
        public static async Task SendMessage(string tenantName, string deviceName, string messageText)
        {
            try
            {
                using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                {
                    //note: the task is async!
                    await controller.Client.SendMessage(tenantName, deviceName, messageText).ContinueWith(task =>
                    {
                        if (task.IsFaulted) task.GetAwaiter().GetResult();
                    });
                }
            }
            catch (Exception ex)
            {
                if (!IsAllowedException(ex)) { throw; }
            }
        }

        //Install agent software if not installed
        public static async Task<bool> InstallAgent(string tenantName, string deviceName, string username, string password)
        {
            Logger.Info("+++InstallAgent(). tenantName: {0}, deviceName: {1}", CAT, tenantName, deviceName);

            // Stays false when the install call completes; only the catch below sets it to true.
            bool alreadyInstalled = false;
            try
            {
                using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                {
                    //note: the task is async!
                    await controller.Client.InstallAgent(tenantName, deviceName, username, password).ContinueWith(task =>
                    {
                        if (task.IsFaulted) task.GetAwaiter().GetResult();
                    });
                }
            }
            catch (FaultException<WrapperControllerException> ex)
            {
                //InstallationFailed or AlreadyInstalled
                if (!IsAllowedException(ex))
                {
                    // The full exception text is logged before the rethrow.
                    Logger.Info("InstallAgent(). Exception not allowed: {0}", CAT, ex.ToString());
                    throw;
                }
                // Reached only for a controller fault whose detail has event ID 9103, so that
                // fault is reported to the caller as already installed. Agent faults and other
                // exception types are not caught by this handler and leave the method.
                alreadyInstalled = true;
            }
            Logger.Info("---InstallAgent(). tenantName: {0}, deviceName: {1}, alreadyInstalled: {2}", CAT, tenantName, deviceName, alreadyInstalled);

            return alreadyInstalled;
        }

        //Uninstall agent software
        public static async Task UninstallAgent(string tenantName, string deviceName, string username, string password)
        {
            Logger.Info("+++UninstallAgent(). tenantName: {0}, deviceName: {1}", CAT, tenantName, deviceName);

            // Unlike InstallAgent, this catches every exception type, so an allowed agent or
            // controller fault ends the uninstall with the closing log line and no error.
            try
            {
                using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                {
                    //note: the task is async!
                    await controller.Client.UninstallAgent(tenantName, deviceName, username, password).ContinueWith(task =>
                    {
                        if (task.IsFaulted) task.GetAwaiter().GetResult();
                    });
                }
            }
            catch (Exception ex)
            {
                if (!IsAllowedException(ex))
                {
                    Logger.Info("UninstallAgent(). Exception not allowed: {0}", CAT, ex.ToString());
                    throw;
                }
            }

            Logger.Info("---UninstallAgent(). tenantName: {0}, deviceName: {1}", CAT, tenantName, deviceName);
        }

		/// <summary>
		/// Installs the specified subagent with the default parameters.
		/// </summary>
		/// <param name="tenantName">Name of the tenant.</param>
		/// <param name="deviceName">Name of the device.</param>
		/// <param name="subagent">The subagent.</param>
		/// <returns>True if subagent was already installed, otherwise false.</returns>
        public static async Task<bool> InstallSubAgent(string tenantName, string deviceName, Subagents subagent)
        {
            Logger.Info("+++InstallSubAgent(). tenantName: {0}, deviceName: {1}, subagent: {2}", CAT, tenantName, deviceName, subagent.ToString());

            bool alreadyInstalled = false;
            try
            {
                using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                {
					//note: the task is async!
					await controller.Client.InstallSubagent(subagent, tenantName, deviceName).ContinueWith(task =>
                    {
                        if (task.IsFaulted) task.GetAwaiter().GetResult();
                    });
                }
            }
            catch (Exception ex)
            {
                //InstallationFailed or AlreadyInstalled
                if (!IsAllowedException(ex))
                {
                    Logger.Info("InstallSubAgent(). Exception not allowed: {0}", CAT, ex.ToString());
                    throw;
                }
                // This handler catches all exception types, not just controller faults as
                // InstallAgent does, so an allowed agent or controller fault makes the method
                // return true.
                alreadyInstalled = true;
            }
            Logger.Info("---InstallSubAgent(). tenantName: {0}, deviceName: {1}, subagent: {2}, alreadyInstalled: {3}", CAT, tenantName, deviceName, subagent.ToString(), alreadyInstalled);

            return alreadyInstalled;
        }

        /// <summary>
        /// Removes the subagent through the controller; an allowed fault is swallowed and the
        /// method still writes its closing log line.
        /// </summary>
        public static async Task UninstallSubAgent(string tenantName, string deviceName, Subagents subagent)
        {
            Logger.Info("+++UninstallSubAgent(). tenantName: {0}, deviceName: {1}, subagent: {2}", CAT, tenantName, deviceName, subagent.ToString());

            try
            {
                using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                {
                    //note: the task is async!
                    await controller.Client.UninstallSubagent(subagent, tenantName, deviceName).ContinueWith(task =>
                    {
                        if (task.IsFaulted) task.GetAwaiter().GetResult();
                    });
                }
            }
            catch (Exception ex)
            {
                if (!IsAllowedException(ex))
                {
                    Logger.Info("UninstallSubAgent(). Exception not allowed: {0}", CAT, ex.ToString());
                    throw;
                }
            }
            Logger.Info("---UninstallSubAgent(). tenantName: {0}, deviceName: {1}, subagent: {2}", CAT, tenantName, deviceName, subagent.ToString());
        }

        //CHECK if agent service is installed
        public static async Task<Version> IsAgentServiceInstalled(Subagents subagent, string tenantName, string deviceName)
        {
            // 0.0 is returned when the query faults with an allowed communication error, so
            // callers read 0.0 as not installed or unknown.
            Version version = new Version(0, 0);
            // There is no try block; the continuation decides. task.Exception is an
            // AggregateException, which IsAllowedException searches through its inner exceptions.
            using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
            {
                //note: the task is async!
                await controller.Client.GetSubagentInfo(subagent, tenantName, deviceName).ContinueWith(task =>
                {
                    // Allowed faults leave version at 0.0; any other fault is rethrown.
                    if (task.IsFaulted)
                    {
                        if (task.Exception != null)
                        {
                            if (!IsAllowedException(task.Exception)) task.GetAwaiter().GetResult();
                        }
                        else
                            System.Diagnostics.Trace.WriteLine("Error: IsAgentServiceInstalled, task is faulted without exception!", "PlatformHelper");
                    }
                    else
                    {
                        // The task has already completed when the continuation runs, so GetResult
                        // returns at once.
                        version = task.GetAwaiter().GetResult();
                    }
                });
            }

            return version;
        }

        /// <summary>
        /// Fetch AgentSystemInformation from agent by sending a request to the controller to trigger the call
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public static async Task<AgentSystemInfo> FetchAgentSystemInfo(string tenantName, string deviceName)
        {
            AgentSystemInfo systemInfo = null;
            // This client takes two extra constructor arguments, 10 and 60000, that the other
            // controller clients in this class do not pass.
            using (SEPClient<IControllerManager, SEPFormsInspector> wrapper = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, 10, 60000))
            {
                //note: the task is async!
                await wrapper.Client.GetAgentSystemInfo(tenantName, deviceName, AgentSystemInfoType.Info).ContinueWith(task =>
                {
                    // Faults are not filtered here: throwing task.Exception from the continuation
                    // makes the await rethrow that AggregateException to the caller rather than
                    // the inner fault. A faulted task with a null Exception falls through, and the
                    // method returns null.
                    if (task.IsFaulted)
                    {
                        if (task.Exception != null)
                            throw task.Exception;
                    }
                    else
                    {
                        systemInfo = task.GetAwaiter().GetResult();
                    }
                });
            }

            // Also null when the service completes with no value.
            return systemInfo;
        }

        /// <summary>
        /// Fetch AgentSystemInformation from agent and update DB using WCF store 
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="deviceName"></param>
        public static async Task UpdateAgentSystemInfo(string tenantName, string deviceName)
        {
            using (new SEPClient<LANDETRO.SEP.Provisioning.Base.IProvisioning, SEPFormsInspector>(10, 60000))
            using (SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPFormsInspector> store = new SEPClient<LANDETRO.SEP.Store.API.IAgentSystemInfo, SEPFormsInspector>(10, 60000))
            {
                // Holds at most one device name, the one whose info was stored, so UpdateTimestamp
                // below runs only after a successful store.
                System.Collections.Generic.List<string> timestampUpdate = new System.Collections.Generic.List<string>();

                //fetch from agent
                AgentSystemInfo systemInfo = await FetchAgentSystemInfo(tenantName, deviceName);
                // A fetch fault propagates out of this method before anything is stored; a null
                // result only writes a trace line.
                if (systemInfo != null)
                {
                    store.Client.StoreAgentSystemInfo(systemInfo, deviceName, tenantName);
                    timestampUpdate.Add(deviceName);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine($"UpdateAgentSystemInfo: Fetching AgentSystemInfo for [{deviceName}] succeded but nothing returned!", "PlatformHelper");
                }

                //update lastupdated timestamp
                if (timestampUpdate.Count > 0)
                    store.Client.UpdateTimestamp(timestampUpdate);
            }
        }

        //Returns the Version of the Agent installed (using 4 to 0 numbers ex: 11.0.0.12)
        public static async Task<Version> IsAgentInstalled(string tenantName, string deviceName)
        {
            // Stays 0.0 when an allowed fault occurs; otherwise it is replaced by the version the
            // agent reports, for example 11.0.0.12.
            Version version = new Version(0, 0);
            {
                try
                {
                    using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
                    {
                        //note: the task is async!
                        await controller.Client.GetAgentVersionInfo(tenantName, deviceName).ContinueWith(task =>
                        {
                            if (task.IsFaulted)
                            {
                                // Throwing the AggregateException itself makes the await rethrow
                                // that AggregateException, so task faults reach the general catch,
                                // where IsAllowedException checks its inner faults.
                                if (task.Exception != null)
                                    throw task.Exception;
                            }
                            else
                            {
                                version = task.GetAwaiter().GetResult();
                            }
                        });
                    }
                }
                catch (FaultException<WrapperAgentException> wx)
                {
                    // These typed handlers catch only wrapper faults that arrive unwrapped, and
                    // they rethrow them without the allowed check.
                    throw wx;
                }
                catch (FaultException<WrapperControllerException> wx)
                {
                    throw wx;
                }
                catch (Exception ex)
                {
                    if (!IsAllowedException(ex)) { throw; }
                }
            }

            return version;
        }

        /// <summary>
        /// Blocks on Result, so a failed call surfaces as an AggregateException and no fault is
        /// filtered as allowed; the client is disposed after the result is read.
        /// </summary>
        public static AgentCommunicationSettings GetAgentCommunicationSettings(string controllerId)
        {
            using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
            {
                return controller.Client.GetAgentCommunicationSettings(controllerId).Result;
            }
        }

        /// <summary>
        /// Same blocking pattern as GetAgentCommunicationSettings, with no fault filtering.
        /// </summary>
        public static AgentInstallerResponse GetAgentInstaller(string controllerId)
        {
            using (SEPClient<IControllerManager, SEPFormsInspector> controller = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback))
            {
                return controller.Client.GetAgentInstaller(controllerId).Result;
            }
        }

        /// <summary>
        /// Returns true if ex, or any exception found by recursing into
        /// AggregateException.InnerExceptions, is an agent or controller wrapper fault whose detail
        /// reports event ID 9103. For example, an AggregateException holding an IOException and a
        /// controller fault with ID 9103 is allowed through its second item. A matching ID in any
        /// other exception type gives false.
        /// </summary>
        private static bool IsAllowedException(Exception ex)
        {
            bool allowed = false;
            if (ex is AggregateException)
            {
                foreach (Exception inner in ((AggregateException)ex).InnerExceptions)
                {
                    allowed = IsAllowedException(inner);
                    if (allowed) break;
                }
            }

            // The ID checks also run on ex itself; for an AggregateException both casts give null,
            // so only the loop result counts.
            var fault = ex as FaultException<WrapperAgentException>;
            if (fault != null && fault.Detail.GetMessageEventLogID() == CommunicationsErrorEventId)
            {
                allowed = true;
            }

            var fault2 = ex as FaultException<WrapperControllerException>;
            if (fault2 != null && fault2.Detail.GetMessageEventLogID() == CommunicationsErrorEventId)
            {
                allowed = true;
            }
            return allowed;
        }
    }
}
