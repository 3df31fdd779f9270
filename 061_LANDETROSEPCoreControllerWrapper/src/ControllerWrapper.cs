/*
 * Hosts a communication server and exposes an asynchronous facade over a repository of controllers
 * that reach agents and subagents on remote devices. Init reads the URL path from configuration
 * and queues Start on a long-running task. Start builds one URL per local name and address, then
 * creates and opens the host. It then builds the ControllerRepo over the host and hooks the public
 * callback fields into the controllers' events. Each operation logs entry and exit, awaits one
 * controller call and passes failures through type-dispatching handlers that turn them into faults
 * through ExceptionHelper. Every operation dereferences the repo, so Start must have finished, or
 * the internal constructor must have supplied a repo, before any of them is called.
 */
using AgentFramework;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ControllerManager.Base;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using AgentCommunicationSettings = AgentFramework.AgentCommunicationSettings;
using DiscoveryResultDetail = LANDETRO.SEP.Core.ControllerManager.Base.DiscoveryResultDetail;

namespace LANDETRO.SEP.Core.ControllerWrapper
{
    /// <summary>
    /// State shared by all operations is the host, the repo and the cancellation source, and
    /// Dispose releases all three. The public callback fields are read once, in Start, so they have
    /// to be set before Start runs.
    /// </summary>
    public class ControllerWrapper
    {
        /// <summary>
        /// Category string passed with every log entry from this class, so its messages can be
        /// filtered together.
        /// </summary>
        public const string CAT = "ControllerWrapper";

        /// <summary>
        /// Signature of ServerOpened handlers, which receive the host after it is built and before
        /// it is opened.
        /// </summary>
        public delegate void OnServerInit(AgentFramework.CommServerHost server);
        /// <summary>
        /// Start binds an instance of this to the concentrator controller's OnGetControllerSettings
        /// event. The host application builds the answer from the controller id, the policy id and
        /// the timestamp.
        /// </summary>
        public delegate TimedSettings<ControllerSettings> GetControllerSettingsCallback(Guid controller,
                                                                                    string policyId,
                                                                                    DateTime timestamp);
        /// <summary>
        /// Bound in Start to DaldarioController.OnGetAntivirusSettings. Like the other antivirus
        /// callbacks, it identifies the caller by controller id, agent id and agent known name.
        /// </summary>
        public delegate TimedSettings<AntivirusSettingsPolicy> GetAntivirusSettingsCallback(Guid controller,
                                                                                            string agentId,
                                                                                            string agentKnownName,
                                                                                            string policyId,
                                                                                            DateTime timestamp);
        /// <summary>
        /// Bound in Start to DaldarioController.OnItemsAdded. The list carries the items that the
        /// controller passes to the event.
        /// </summary>
        public delegate void ItemsAddedCallback(Guid controller,
                                                string agentId,
                                                string agentKnownName,
                                                List<AntivirusAgent.AddedListItem> addedItems);

        /// <summary>
        /// Bound in Start to DaldarioController.OnGetAntivirusLicense. It returns the license
        /// wrapper for the agent identified by the three arguments.
        /// </summary>
        public delegate Agent.AgentLicense<AntivirusLicense> GetAntivirusLicenseCallback(Guid controller,
                                                                                    string agentId,
                                                                                    string agentKnownName);

        /// <summary>
        /// Bound in Start to DaldarioController.OnStatusChange. Unlike the other antivirus
        /// callbacks, it identifies the agent only by known name, with no agent id.
        /// </summary>
        public delegate void AntivirusStatusChangeCallback(Guid controllerId,
                                                            string agentKnownName,
                                                            AntivirusAgent.SubagentStatus subagentStatus);

        /// <summary>
        /// Bound in Start to EndPointSecurityController.OnGetEndPointSecuritySettings. Unlike the
        /// antivirus settings callback, it takes a user name and a domain name, and has no policy
        /// id or timestamp.
        /// </summary>
        public delegate TimedSettings<EndPointSecuritySettingsPolicy> GetEndPointSecuritySettingsCallback(Guid controller,
                                                                                                            string agentId,
                                                                                                            string agentKnownName,
                                                                                                            string userName,
                                                                                                            string domainName);

        /// <summary>
        /// Bound in Start to EndPointSecurityController.OnEndPointSecurityAgentLogs. It receives
        /// the log items together with the controller id they came through.
        /// </summary>
        public delegate void EndPointSecurityAgentLogsCallback(Guid controller,
                                                               List<EndPointSecurityAgent.AgentLogsItem> logs);

        /// <summary>
        /// Stays null until Start creates it, and Dispose closes it only when it exists.
        /// </summary>
        private AgentFramework.CommServerHost server = null;
        /// <summary>
        /// Backing delegate for ServerOpened. Start invokes it once, so a handler added after that
        /// point is never called.
        /// </summary>
        private event OnServerInit serverInit;
        /// <summary>
        /// Raised from Start with the newly built host before server.Open runs, so handlers see the
        /// host while it is still closed.
        /// </summary>
        public event OnServerInit ServerOpened
        {
            add
            {
                serverInit += value;
            }
            remove
            {
                serverInit -= value;
            }
        }

        /// <summary>
        /// Set either by the internal constructor or by Start after the host is open. Every
        /// operation method reads it without a null check.
        /// </summary>
        internal ControllerRepo controllers = null;

        /// <summary>
        /// Start reads each of these seven fields once and wraps the delegate it holds at that
        /// moment into a controller event handler. A field that is still null then makes Start
        /// throw a NullReferenceException when the Invoke method group is converted. A value
        /// assigned after Start doesn't change the handlers already bound.
        /// </summary>
        public GetControllerSettingsCallback OnGetControllerSettings;
        public GetAntivirusSettingsCallback OnGetAntivirusSettings;
        public ItemsAddedCallback OnItemsAdded;
        public GetAntivirusLicenseCallback OnGetAntivirusLicense;
        public AntivirusStatusChangeCallback OnAntivirusStatusChange;
        public GetEndPointSecuritySettingsCallback OnGetEndPointSecuritySettings;
        public EndPointSecurityAgentLogsCallback OnEndPointSecurityAgentLogs;

        /// <summary>
        /// Cancellation source exposed through the property below; Dispose disposes whichever
        /// instance the field holds at that time.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// Returns the live source, so a caller can take its token or cancel it. After Dispose, the
        /// object returned is disposed.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource
        {
            get { return cts; }
        }
        /// <summary>
        /// Last segment of every server URL. Init may replace it from configuration before Start
        /// reads it.
        /// </summary>
        private string integratorPath = "AlraDexServer";

        /// <summary>
        /// Fallback texts that Reboot uses when its header or message argument is null. Shutdown
        /// doesn't use them.
        /// </summary>
        private static string defaultRebootHeaderText = "Restart required";
        private static string defaultRebootMessageText = "LANDETRO AlraDex needs to restart your machine to complete the installation of important updates. Please make sure to save all your work before restarting.";

        /// <summary>
        /// Leaves the repo null. Start, reached through Init, fills it in.
        /// </summary>
        public ControllerWrapper()
        {
            cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Takes an already built repo, so the operation methods can run without Init or Start. No
        /// host is created on this path, so Dispose closes no server.
        /// </summary>
        internal ControllerWrapper(ControllerRepo controllerRepo)
        {
            cts = new CancellationTokenSource();
            controllers = controllerRepo;
        }

        /// <summary>
        /// Returns true as soon as Start is queued, before the host exists or the repo is built. An
        /// operation called in that gap finds controllers still null. The configuration is read
        /// before queuing, so Start sees the final integratorPath.
        /// </summary>
        public virtual bool Init(bool https, string port, string username, string password)
        {
            // When the setting is absent, the path keeps the value "AlraDexServer" set in the
            // field initializer.
            object o = ConfigurationManager.AppSettings["IntegratorPath"];
            if (o != null)
            {
                integratorPath = (string)o;
            }

            LANDETRO.Common.Utilities.Logger.Info("Init: Starting delayed Init ...", CAT);

            // LongRunning asks the scheduler for a dedicated thread for Start, which does DNS
            // lookups and opens the host synchronously. The returned task is not stored, and
            // Init's return value doesn't reflect Start's outcome.
            Task.Factory.StartNew(() => Start(https, port, username, password), TaskCreationOptions.LongRunning);

            return true;
        }

        /// <summary>
        /// Runs in a fixed order. It builds the addresses, creates the host and raises
        /// ServerOpened. It then opens the host, builds the repo over it and binds the callbacks.
        /// The subscriptions can only be made once the repo and its controllers exist.
        /// </summary>
        public void Start(bool https, string port, string username, string password)
        {
            // Only the scheme depends on https. Every address uses the same port and path.
            string protocol = https ? "https" : "http";

            Logger.Info("DelayedInit: Protocol [{0}], Port [{1}] >> ", CAT, protocol, port);

            var serverAddresses = new List<string>();

            string serverUrl = BuildServerUrl(protocol, Dns.GetHostName(), port, integratorPath);
            serverAddresses.Add(serverUrl);

            serverUrl = BuildServerUrl(protocol, "127.0.0.1", port, integratorPath);
            serverAddresses.Add(serverUrl);

            serverUrl = BuildServerUrl(protocol, "localhost", port, integratorPath);
            serverAddresses.Add(serverUrl);

            serverUrl = BuildServerUrl(protocol, "[::1]", port, integratorPath);
            serverAddresses.Add(serverUrl);

            // An empty host name makes Dns.GetHostEntry resolve the local computer. IPv6 literals
            // get brackets so that their colons are not read as the port separator, so fe80::1
            // becomes "[fe80::1]". An address that repeats one of the fixed entries is added a
            // second time.
            foreach (var elem in Dns.GetHostEntry("").AddressList)
            {
                if (elem.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    serverAddresses.Add(BuildServerUrl(protocol, "[" + elem.ToString() + "]", port, integratorPath));
                }
                else
                {
                    serverAddresses.Add(BuildServerUrl(protocol, elem.ToString(), port, integratorPath));
                }
            }

            // The full list is logged, one URL per entry, before the host is built.
            Logger.Info("DelayedInit: Starting HTTP server at: ", CAT);
            foreach (string elem in serverAddresses)
            {
                Logger.Info("[{0}]", CAT, elem);
            }

            // The host is first built from the addresses alone. It is replaced by one built with
            // credentials only when both username and password are non-empty, so an empty string
            // for either leaves the host without credentials.
            server = new CommServerHost(serverAddresses);

            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                server = new CommServerHost(serverAddresses, username, password);
            }

            // Handlers run synchronously on Start's thread, and an exception thrown by one ends
            // Start before Open is reached.
            if (serverInit != null)
            {
                serverInit.Invoke(server);
            }

            // The host is opened before ControllerRepo is constructed from it.
            server.Open();

            // After the repo is created, the statements that follow cast its antivirus,
            // endpoint-security and concentrator controllers to their concrete types and subscribe
            // the callbacks. An as cast yields null for any other type, and += on that null
            // throws, so the repo must supply exactly these classes.
            controllers = new ControllerRepo(server);

            (controllers.AntivirusController as DaldarioController).OnGetAntivirusSettings += new DaldarioController.GetAntivirusSettingsCallback(OnGetAntivirusSettings.Invoke);
            (controllers.AntivirusController as DaldarioController).OnItemsAdded += new DaldarioController.ItemsAddedCallback(OnItemsAdded.Invoke);
            (controllers.AntivirusController as DaldarioController).OnGetAntivirusLicense += new DaldarioController.GetAntivirusLicenseCallback(OnGetAntivirusLicense.Invoke);
            (controllers.AntivirusController as DaldarioController).OnStatusChange += new DaldarioController.StatusChangeCallback(OnAntivirusStatusChange.Invoke);

            (controllers.EndPointSecurityController as EndPointSecurityController).OnGetEndPointSecuritySettings += new EndPointSecurityController.GetEndPointSecuritySettingsCallback(OnGetEndPointSecuritySettings.Invoke);
            (controllers.EndPointSecurityController as EndPointSecurityController).OnEndPointSecurityAgentLogs += new EndPointSecurityController.EndPointSecurityAgentLogsCallback(OnEndPointSecurityAgentLogs.Invoke);

            (controllers.ConcentratorController as ConcentratorController).OnGetControllerSettings += new ConcentratorController.GetControllerSettingsCallback(OnGetControllerSettings.Invoke);

            // Reached only when every subscription succeeded, and it marks the end of Start in the
            // log.
            Logger.Info("DelayedInit: HTTP server started <<", CAT);
        }

        private static string BuildServerUrl(string protocol, string address, string port, string path)
        {
            return string.Format("{0}://{1}:{2}/{3}/", protocol, address, port, path);
        }

        /// <summary>
        /// ComputerDiscoveryException and cancellation are turned into faults through
        /// ExceptionHelper.ThrowAsFault. Any other exception is only logged, and the method then
        /// returns null. On success, the concentrator's tuple is returned as is.
        /// </summary>
        public async Task<Tuple<List<DiscoveredDevice>, DiscoveryResultDetail>> StartDeviceDiscovery(string user, string password, DateTime lastLogon, Guid controller)
        {
            Logger.Info(">> StartDeviceDiscovery", CAT);

            Tuple<List<DiscoveredDevice>, DiscoveryResultDetail> retVal = null;

            try
            {
                Logger.Info("StartDeviceDiscovery: starting discovery for controller {0}", CAT, controller.ToString());

                retVal = await controllers.ConcentratorController.StartDeviceDiscovery(user,
                                                                                        password,
                                                                                        lastLogon,
                                                                                        controller);
            }
            catch (AgentFramework.ComputerDiscoveryException ex)
            {
                // The catch clauses are tried top to bottom, so this specific discovery exception
                // has to stay above the OperationCanceledException and Exception clauses.
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(ex));
            }
            catch (OperationCanceledException)
            {
                Logger.Info("StartDeviceDiscovery: Cancelled", CAT);
                // Cancellation is reported as ControllerError.Aborted, and the caught exception is
                // not attached.
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                // This clause alone doesn't throw, so retVal keeps its initial null and that null
                // is returned.
                Logger.Error("StartDeviceDiscovery: {0}", CAT, ex.ToString());
            }

            Logger.Info("<< StartDeviceDiscovery", CAT);

            return retVal;
        }

        /// <summary>
        /// Error handling matches StartDeviceDiscovery. For an exception other than the two
        /// specific kinds, the error is logged and the returned task completes normally.
        /// </summary>
        public async Task StopDeviceDiscovery(Guid controller)
        {
            Logger.Info(">> StopDeviceDiscovery", CAT);

            try
            {
                // The controller id is the only input, so no device or credentials take part in
                // stopping.
                await controllers.ConcentratorController.StopDeviceDiscovery(controller);
            }
            catch (AgentFramework.ComputerDiscoveryException ex)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(ex));
            }
            catch (OperationCanceledException)
            {
                Logger.Info("StopDeviceDiscovery: Cancelled", CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                Logger.Error("StopDeviceDiscovery: {0}", CAT, ex.ToString());
            }

            Logger.Info("<< StopDeviceDiscovery", CAT);
        }

        /// <summary>
        /// Agent operations follow one pattern: any exception goes first to
        /// HandleControllerCommunicationException, then to HandleVisualException. A fault thrown in
        /// the first handler's catch block leaves it at once. So the second handler only runs for
        /// exceptions that are not ClientNotFoundException.
        /// </summary>
        public async Task<System.Version> GetAgentInfo(Guid controller, string deviceName, string userName, string password)
        {
            Logger.Info(">> GetAgentInfo", CAT);
            System.Version info = null;

            try
            {
                Logger.Info("GetAgentInfo: Obtaining agent information from device: {0}", CAT, deviceName);

                // This is the overload that takes credentials. GetAgentVersionInfo calls the
                // overload without them.
                info = await controllers.AgentController.GetAgentInfo(controller, deviceName, userName, password);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "GetAgentInfo");
                HandleVisualException(ex, "GetAgentInfo");
            }
            Logger.Info("<< GetAgentInfo", CAT);

            return info;
        }

        /// <summary>
        /// Only cancellation becomes a fault here. Every other exception, ClientNotFoundException
        /// included, is logged, and the method returns null.
        /// </summary>
        public async Task<List<FoundUser>> SearchForUser(string searchPattern, int maxResults, Guid controller)
        {
            Logger.Info(">> SearchForUser", CAT);
            List<FoundUser> retVal = null;

            try
            {
                Logger.Info("SearchForUser: starting searching for user {0} for controller {1}", CAT, searchPattern, controller.ToString());
                // maxResults and searchPattern are passed on without any local range or null
                // check.
                retVal = await controllers.ConcentratorController.SearchForUser(searchPattern, maxResults, controller);
            }
            catch (OperationCanceledException)
            {
                Logger.Info("SearchForUser: Cancelled", CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                Logger.Error("SearchForUser: {0}", CAT, ex.ToString());
            }

            Logger.Info("<< SearchForUser", CAT);

            return retVal;
        }


        /// <summary>
        /// Makes the same controller call as GetAgentInfo but without credentials, and uses its own
        /// method name in fault messages.
        /// </summary>
        public async Task<System.Version> GetAgentVersionInfo(Guid controller, string deviceName)
        {
            Logger.Info(">> GetAgentVersionInfo", CAT);
            System.Version info = null;
            try
            {
                Logger.Info("GetAgentVersionInfo: Obtaining agent version information from device: {0}", CAT, deviceName);

                // With no user name or password given, any authentication is left to the
                // controller's overload.
                info = await controllers.AgentController.GetAgentInfo(controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "GetAgentVersionInfo");
                HandleVisualException(ex, "GetAgentVersionInfo");
            }
            Logger.Info("<< GetAgentVersionInfo", CAT);

            return info;
        }
        /// <summary>
        /// Although it queries a subagent, its errors go through HandleVisualException. So the
        /// LanGuard and antivirus clauses of HandleSubagentException are not applied here.
        /// </summary>
        public async Task<System.Version> GetSubagentInfo(Subagents subagent, Guid controller, string deviceName)
        {
            Logger.Info(">> GetSubagentInfo", CAT);
            System.Version version = null;

            try
            {
                Logger.Info("GetSubagentInfo: Obtaining {0} subagent information from device {1}", CAT, subagent.ToString(), deviceName);

                // The Subagents value is passed without conversion, while InstallSubagent and
                // UninstallSubagent cast it to SubagentType first.
                version = await controllers.SubagentDeploymentController.GetSubagentInfo(subagent, controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "GetSubagentInfo");
                HandleVisualException(ex, "GetSubagentInfo");
            }
            Logger.Info("<< GetSubagentInfo", CAT);

            return version;
        }

        /// <summary>
        /// agentId starts as an empty string and holds the controller's result only once the
        /// awaited call returns.
        /// </summary>
        public async Task<string> InstallAgent(Guid controller, string deviceName, string userName, string password)
        {
            var agentId = "";
            Logger.Info(">> InstallAgent", CAT);

            try
            {
                Logger.Info("InstallAgent: Installing master agent on device: {0}", CAT, deviceName);

                // Credentials are forwarded as given, and their emptiness is not checked here.
                agentId = await controllers.AgentController.InstallAgent(controller, deviceName, userName, password);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "InstallAgent");
                HandleVisualException(ex, "InstallAgent");
            }
            Logger.Info("<< InstallAgent", CAT);

            return agentId;
        }

        /// <summary>
        /// Mirrors InstallAgent with the uninstall call and returns the string that the controller
        /// produces.
        /// </summary>
        public async Task<string> UninstallAgent(Guid controller, string deviceName, string userName, string password)
        {
            var agentId = "";
            Logger.Info(">> UninstallAgent", CAT);
            try
            {
                Logger.Info("UninstallAgent: Uninstalling master agent from device: {0}", CAT, deviceName);

                agentId = await controllers.AgentController.UninstallAgent(controller, deviceName, userName, password);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "UninstallAgent");
                HandleVisualException(ex, "UninstallAgent");
            }
            Logger.Info("<< UninstallAgent", CAT);

            return agentId;
        }

        /// <summary>
        /// Subagent operations pair HandleControllerCommunicationException with
        /// HandleSubagentException, which also has clauses for the LanGuard and antivirus error
        /// types.
        /// </summary>
        public async Task InstallSubagent(Subagents subagent, Guid controller, string deviceName)
        {
            Logger.Info(">> InstallSubagent({0})", CAT, subagent.ToString());

            try
            {
                Logger.Info("InstallSubagent: Installing {0} subagent on device: {1}", CAT, subagent.ToString(), deviceName);

                // The cast converts by underlying numeric value, so members of Subagents and
                // SubagentType must keep matching values for the right subagent to be chosen.
                await controllers.SubagentDeploymentController.InstallSubagent((SubagentType)subagent, controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "InstallSubagent");
                HandleSubagentException(ex, "InstallSubagent");
            }

            Logger.Info("<< InstallSubagent({0})", CAT, subagent.ToString());
        }

        /// <summary>
        /// Uses the same enum cast and the same error path as InstallSubagent.
        /// </summary>
        public async Task UninstallSubagent(Subagents subagent, Guid controller, string deviceName)
        {
            Logger.Info(">> UninstallSubagent({0})", CAT, subagent.ToString());

            try
            {
                Logger.Info("UninstallSubagent: Uninstalling {0} subagent from device: {1}", CAT, subagent.ToString(), deviceName);

                await controllers.SubagentDeploymentController.UninstallSubagent((SubagentType)subagent, controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "UninstallSubagent");
                HandleSubagentException(ex, "UninstallSubagent");
            }

            Logger.Info("<< UninstallSubagent({0})", CAT, subagent.ToString());
        }

        /// <summary>
        /// retVal stays null unless the awaited call returns, and it then holds the LanGuard
        /// controller's list of strings.
        /// </summary>
        public async Task<List<string>> UpdateLanguardDefinitions(Guid controller, string deviceName)
        {
            Logger.Info(">> UpdateLanguardDefinitions", CAT);
            List<string> retVal = null;

            try
            {
                Logger.Info("UpdateLanguardDefinitions: Updating LanGuard definitions on device: {0}", CAT, deviceName);

                retVal = await controllers.LanguardController.UpdateLanguardDefinitions(controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "UpdateLanguardDefinitions");
                HandleSubagentException(ex, "UpdateLanguardDefinitions");
            }
            Logger.Info("<< UpdateLanguardDefinitions", CAT);

            return retVal;
        }

        /// <summary>
        /// patchFileDigests is forwarded unchanged, with no check for null or an empty list.
        /// </summary>
        public async Task LanguardPatchRemediation(Guid controller, string deviceName, List<string> patchFileDigests)
        {
            Logger.Info(">> LanguardPatchRemediation", CAT);
            try
            {
                Logger.Info("LanguardPatchRemediation: Performing remediation on device: {0}", CAT, deviceName);

                await controllers.LanguardController.Remediate(controller, deviceName, patchFileDigests);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "LanguardPatchRemediation");
                HandleSubagentException(ex, "LanguardPatchRemediation");
            }

            Logger.Info("<< LanguardPatchRemediation", CAT);
        }


        /// <summary>
        /// Rethrows the exception only to dispatch on its type. A ClientNotFoundException becomes a
        /// ControllerNotAvailable fault; every other type is swallowed here so that the caller's next
        /// handler can classify it. For that reason, callers always run this before
        /// HandleVisualException or HandleSubagentException.
        /// </summary>
        void HandleControllerCommunicationException(Exception exception, string method)
        {
            try
            {
                throw exception;
            }
            catch (ClientNotFoundException)
            {
                Logger.Info("HandleControllerCommunicationException::ClientNotFoundException() method: {0}", CAT, method);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.ControllerNotAvailable));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns an agent-side failure into a fault, trying the clauses top to bottom. An existing
        /// FaultException is rethrown. An endpoint failure becomes InvalidControllerAddress, and
        /// the typed and plain agent exceptions go through their converters with the method name.
        /// Cancellation becomes Aborted, and anything else is logged and wrapped as UnknownError.
        /// </summary>
        void HandleVisualException(Exception exception, string method)
        {
            try
            {
                throw exception;
            }
            catch (FaultException)
            {
                // A fault that already exists is passed on rather than wrapped a second time.
                throw;
            }
            catch (InvalidDestinationEndpoint ex)
            {
                // Of the endpoint exception, only its Message is carried into the new fault.
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.InvalidControllerAddress, null, ex.Message));
            }
            catch (DerivedAgentException<ControllerErrorCode> agentException)
            {
                // The typed DerivedAgentException clauses sit above the plain AgentException
                // clause, so they get the first chance to match.
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(agentException), method);
            }
            catch (DerivedAgentException<AgentErrorCode> agentException)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(agentException), method);
            }
            catch (AgentException agentException)
            {
                // ConvertAgentException handles the AgentException instances that the typed
                // clauses above didn't match.
                ExceptionHelper.ThrowAsFault(ExceptionHelper.ConvertAgentException(agentException), method);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is logged at info level rather than as an error.
                Logger.Info(string.Format("{0} was cancelled", method), CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                // Logs the full exception text and its runtime type, and the exception itself is
                // then attached to the UnknownError fault.
                LANDETRO.Common.Utilities.Logger.Error(string.Format("{0}: unexpected Ex {1} of type {2}", method, ex.ToString(), ex.GetType().ToString()), CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.UnknownError, ex));
            }
        }

        /// <summary>
        /// Public and static, so it can be called without an instance, and it uses only the static
        /// Logger and ExceptionHelper. It extends HandleVisualException's clauses with
        /// BasicLanGuardException, checked first, and with typed conversions for LanGuard and
        /// antivirus error codes.
        /// </summary>
        public static void HandleSubagentException(Exception exception, string method)
        {
            try
            {
                throw exception;
            }
            catch (BasicLanGuardException basicLanGuardException)
            {
                // BasicLanGuardException is matched before every other type, FaultException
                // included.
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(basicLanGuardException), method);
            }
            catch (InvalidDestinationEndpoint ex)
            {
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.InvalidControllerAddress, null, ex.Message));
            }
            catch (FaultException)
            {
                // A fault that already exists passes through unchanged instead of being wrapped
                // again.
                throw;
            }
            catch (DerivedAgentException<ControllerErrorCode> agentException)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(agentException), method);
            }
            catch (DerivedAgentException<LanGuardErrorCode> languardException)
            {
                // There is one typed clause per error-code type: controller, LanGuard, agent and
                // antivirus. A new error-code type needs its own clause above the AgentException
                // clause.
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(languardException), method);
            }
            catch (DerivedAgentException<AgentErrorCode> agentException)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(agentException), method);
            }
            catch (DerivedAgentException<AntivirusErrorCode> antivirusException)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(antivirusException), method);
            }
            catch (AgentException agentException)
            {
                // Used for agent exceptions that none of the four typed clauses matched.
                ExceptionHelper.ThrowAsFault(ExceptionHelper.ConvertAgentException(agentException), method);
            }
            catch (OperationCanceledException)
            {
                Logger.Info(string.Format("{0} was cancelled", method), CAT);
                // Cancellation is logged at info level and reported as Aborted, without the caught
                // exception.
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error(string.Format("{0}: unexpected Ex {1} of type {2}", method, ex.ToString(), ex.GetType().ToString()), CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.UnknownError, ex));
            }
        }

        /// <summary>
        /// Same shape as LanguardPatchRemediation, but it calls UninstallPatches with the digests.
        /// </summary>
        public async Task LanguardPatchUninstallation(Guid controller, string deviceName, List<string> patchFileDigests)
        {
            Logger.Info(">> LanguardPatchUninstallation", CAT);
            try
            {
                Logger.Info("LanguardPatchUninstallation: Uninstalling patch from device {0} ", CAT, deviceName);

                await controllers.LanguardController.UninstallPatches(controller, deviceName, patchFileDigests);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "LanguardPatchUninstallation");
                HandleSubagentException(ex, "LanguardPatchUninstallation");
            }

            Logger.Info("<< LanguardPatchUninstallation", CAT);
        }

        /// <summary>
        /// profile is passed through to the LanGuard controller, and the result comes back as
        /// strings. LanguardScanByteArray calls LanguardScanBytes instead and returns byte arrays.
        /// </summary>
        public async Task<List<string>> LanguardScan(string profile, Guid controller, string deviceName)
        {
            Logger.Info(">> LanguardScan", CAT);
            List<string> retVal = null;

            try
            {
                Logger.Info("LanguardScan: Scanning device {0} ", CAT, deviceName);

                retVal = await controllers.LanguardController.LanguardScan(profile, controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "LanguardScan");
                HandleSubagentException(ex, "LanguardScan");
            }
            Logger.Info("<< LanguardScan", CAT);

            return retVal;
        }

        /// <summary>
        /// Error handling and the null default match LanguardScan. Only the controller call and the
        /// element type of the list differ.
        /// </summary>
        public async Task<List<byte[]>> LanguardScanByteArray(string profile, Guid controller, string deviceName)
        {
            Logger.Info(">> LanguardScanByteArray", CAT);
            List<byte[]> retVal = null;

            try
            {
                Logger.Info("LanguardScanByteArray: Scanning device {0} ", CAT, deviceName);

                retVal = await controllers.LanguardController.LanguardScanBytes(profile, controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "LanguardScanByteArray");
                HandleSubagentException(ex, "LanguardScanByteArray");
            }

            Logger.Info("<< LanguardScanByteArray", CAT);

            return retVal;
        }

        /// <summary>
        /// Dispatches on target to one of five controllers. A target outside these five matches no
        /// case, so no call is made and null is returned.
        /// </summary>
        public async Task<List<DebugLevel>> GetDebugLevel(Component target, Guid controller, string deviceName)
        {
            Logger.Info(">> GetDebugLevel", CAT);
            Logger.Info("GetDebugLevel: obtaining debug log level for component {0} from device {1}", CAT, target.ToString(), deviceName);

            List<DebugLevel> retVal = null;

            try
            {
                switch (target)
                {
                    case Component.Concentrator:
                        // The concentrator gives back a single level and takes no device name, so
                        // the level is wrapped into a one-element list to match the other
                        // branches.
                        DebugLevel concentratorDebugLevel = await controllers.ConcentratorController.GetConcentratorDebugLevel(controller);
                        retVal = new List<DebugLevel>() { concentratorDebugLevel };
                        break;
                    case Component.VizualAgent:
                        retVal = await controllers.AgentController.GetAgentDebugLevel(controller, deviceName);
                        break;
                    case Component.LanguardSubagent:
                        retVal = await controllers.LanguardController.GetLanguardDebugLevel(controller, deviceName);
                        break;
                    case Component.AntivirusSubagent:
                        retVal = await controllers.AntivirusController.GetDaldarioDebugLevel(controller, deviceName);
                        break;
                    case Component.EndPointSecuritySubagent:
                        retVal = await controllers.EndPointSecurityController.GetEndPointSecurityDebugLevel(controller, deviceName);
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "GetDebugLevel");
                HandleSubagentException(ex, "GetDebugLevel");
            }
            Logger.Info("<< GetDebugLevel", CAT);

            return retVal;
        }
        /// <summary>
        /// Same dispatch as GetDebugLevel. A target without a case does nothing, and the task
        /// completes normally.
        /// </summary>
        public async Task SetDebugLevel(Component target, DebugLevel level, Guid controller, string deviceName)
        {
            Logger.Info(">> SetDebugLevel", CAT);
            Logger.Info("SetDebugLevel: setting debug log level {0} for component {1} from device {2}", CAT, level, target.ToString(), deviceName);

            try
            {
                switch (target)
                {
                    case Component.Concentrator:
                        // The concentrator call takes level first and no device name. The other
                        // four take controller, deviceName and then level.
                        await controllers.ConcentratorController.SetConcentratorDebugLevel(level, controller);
                        break;
                    case Component.VizualAgent:
                        await controllers.AgentController.SetAgentDebugLevel(controller, deviceName, level);
                        break;
                    case Component.LanguardSubagent:
                        await controllers.LanguardController.SetLanguardDebugLevel(controller, deviceName, level);
                        break;
                    case Component.AntivirusSubagent:
                        await controllers.AntivirusController.SetDaldarioDebugLevel(controller, deviceName, level);
                        break;
                    case Component.EndPointSecuritySubagent:
                        await controllers.EndPointSecurityController.SetEndPointSecurityDebugLevel(controller, deviceName, level);
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "SetDebugLevel");
                HandleSubagentException(ex, "SetDebugLevel");
            }
            Logger.Info("<< SetDebugLevel", CAT);
        }

        /// <summary>
        /// Same dispatch as GetDebugLevel. Every branch yields a list of byte arrays, and an
        /// unmatched target returns null.
        /// </summary>
        public async Task<List<byte[]>> CollectDebugLogs(Component target, Guid controller, string deviceName)
        {
            Logger.Info(">> CollectDebugLogs", CAT);
            Logger.Info("CollectDebugLogs: collecting debug logs for component {0} from device {1}", CAT, target.ToString(), deviceName);


            List<byte[]> retVal = null;

            try
            {
                switch (target)
                {
                    case Component.Concentrator:
                        // The concentrator collects by controller id alone and ignores deviceName.
                        retVal = await controllers.ConcentratorController.CollectConcentratorDebugLogs(controller);
                        break;
                    case Component.VizualAgent:
                        retVal = await controllers.AgentController.CollectAgentDebugLogs(controller, deviceName);
                        break;
                    case Component.LanguardSubagent:
                        retVal = await controllers.LanguardController.CollectLanguardDebugLogs(controller, deviceName);
                        break;
                    case Component.AntivirusSubagent:
                        retVal = await controllers.AntivirusController.CollectDaldarioDebugLogs(controller, deviceName);
                        break;
                    case Component.EndPointSecuritySubagent:
                        retVal = await controllers.EndPointSecurityController.CollectEndPointSecurityDebugLogs(controller, deviceName);
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "CollectDebugLogs");
                HandleSubagentException(ex, "CollectDebugLogs");
            }
            Logger.Info("<< CollectDebugLogs", CAT);

            return retVal;
        }

        /// <summary>
        /// infoType is forwarded to choose what the agent reports, and errors go through the agent
        /// handler pair.
        /// </summary>
        public async Task<AgentSystemInfo> GetAgentSystemInfo(Guid controller, string deviceName, AgentSystemInfoType infoType)
        {
            Logger.Info(">> GetAgentSystemInfo", CAT);
            AgentSystemInfo systemInfo = null;
            try
            {
                Logger.Info("GetAgentSystemInfo: Obtaining agent system infromation from device {0}, type {1}", CAT, deviceName, infoType.ToString());

                // systemInfo stays null unless this call returns.
                systemInfo = await controllers.AgentController.GetAgentSystemInfo(controller, deviceName, infoType);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "GetAgentSystemInfo");
                HandleVisualException(ex, "GetAgentSystemInfo");
            }
            Logger.Info("<< GetAgentSystemInfo", CAT);

            return systemInfo;
        }

        /// <summary>
        /// Only a null header or message is replaced by the defaults; an empty string is sent as it
        /// is. A ShutdownException goes through its own converter and cancellation becomes Aborted.
        /// Anything else becomes ControllerNotAvailable for a missing client, or UnknownError
        /// carrying the exception.
        /// </summary>
        public async Task Reboot(Guid controller, string deviceName, bool forced, int minutes, string headerText, string messageText)
        {
            Logger.Info(">> Reboot", CAT);

            try
            {
                // With headerText null and messageText "Bye", the header becomes "Restart
                // required" and the message stays "Bye".
                if (headerText == null)
                {
                    Logger.Info("Applying default Reboot header text", CAT);
                    headerText = defaultRebootHeaderText;
                }

                if (messageText == null)
                {
                    Logger.Info("Applying default Reboot message text", CAT);
                    messageText = defaultRebootMessageText;
                }

                // The log line shows the message text that will be sent and adds " (forced)" only
                // when forced is true.
                Logger.Info("Reboot: Rebooting device {0} with message '{1}'{2}", CAT, deviceName, messageText, forced ? " (forced)" : string.Empty);
                await controllers.AgentController.Reboot(controller, deviceName, forced, minutes, headerText, messageText);
            }
            catch (AgentFramework.ShutdownException shutdownException)
            {
                // A fault thrown from this catch block isn't caught by the Exception clause below,
                // because the catch clauses of one try statement don't handle exceptions raised in
                // a sibling clause.
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(shutdownException));
            }
            catch (OperationCanceledException)
            {
                Logger.Info("Reboot: Cancelled", CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                Logger.Info("Reboot: Exception occurred " + ex.Message, CAT);
                // Runs before the UnknownError throw, so a missing client is reported as
                // ControllerNotAvailable instead. For any other type it returns, and the next line
                // runs.
                HandleControllerCommunicationException(ex, "Reboot");
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.UnknownError, ex));
            }
            Logger.Info("<< Reboot", CAT);
        }

        /// <summary>
        /// Error path matches Reboot, but header and message are forwarded as given, null included,
        /// with no default texts applied.
        /// </summary>
        public async Task Shutdown(Guid controller, string deviceName, bool forced, int minutes, string headerText, string messageText)
        {
            Logger.Info(">> Shutdown", CAT);

            try
            {
                Logger.Info("Shutdown: Shutting down device {0} with message '{1}' ", CAT, deviceName, messageText);
                // forced and minutes are forwarded without a local range check.
                await controllers.AgentController.Shutdown(controller, deviceName, forced, minutes, headerText, messageText);
            }
            catch (AgentFramework.ShutdownException shutdownException)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(shutdownException));
            }
            catch (OperationCanceledException)
            {
                Logger.Info("Shutdown: Cancelled", CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                Logger.Info("Shutdown: Exception occurred " + ex.Message, CAT);
                HandleControllerCommunicationException(ex, "Shutdown");
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.UnknownError, ex));
            }
            Logger.Info("<< Shutdown", CAT);
        }

        /// <summary>
        /// This path always ends in a fault on failure. A SendMessageException is converted
        /// directly, a missing device becomes ControllerNotAvailable, and anything else becomes UnknownError.
        /// </summary>
        public async Task SendMessage(Guid controller, string deviceName, string messageText)
        {
            Logger.Info(">> SendMessage", CAT);

            try
            {
                Logger.Info("SendMessage: sending message to device {0}, message: '{1}' ", CAT, deviceName, messageText);
                // The text is logged in full and forwarded unchanged.
                await controllers.AgentController.SendMessage(controller, deviceName, messageText);
            }
            catch (AgentFramework.SendMessageException sendMessageException)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(sendMessageException));
            }
            catch (OperationCanceledException)
            {
                Logger.Info("SendMessage: Cancelled", CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                Logger.Info("SendMessage: Exception occurred " + ex.Message, CAT);
                HandleControllerCommunicationException(ex, "SendMessage");
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.UnknownError, ex));
            }
            Logger.Info("<< SendMessage", CAT);
        }


        /// <summary>
        /// A ControllerException is converted directly. Any other failure ends as ControllerNotAvailable or
        /// as an Unknown fault that doesn't carry the original exception.
        /// </summary>
        public async Task<AgentCommunicationSettings> GetAgentCommunicationSettings(Guid controllerId)
        {
            Logger.Info("Get the agent communication settings for controller {0}", CAT, controllerId.ToString());

            AgentCommunicationSettings retVal = null;

            try
            {
                retVal = await controllers.AgentController.GetAgentCommunicationSettings(controllerId);
            }
            catch (AgentFramework.ControllerException ex)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(ex));
            }
            catch (OperationCanceledException)
            {
                Logger.Info("Get the agent communication settings: Cancelled", CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                // The exception text is logged at error level here, because the UnknownError fault
                // below is built without it.
                Logger.Error("Get the agent communication settings: {0}", CAT, ex.ToString());
                HandleControllerCommunicationException(ex, "GetAgentCommunicationSettings");
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.UnknownError));
            }

            return retVal;
        }

        /// <summary>
        /// Mirrors GetAgentCommunicationSettings. ControllerException is converted directly and
        /// cancellation becomes Aborted. A missing client becomes ControllerNotAvailable, and
        /// anything else is logged and reported as UnknownError without the exception attached.
        /// </summary>
        public async Task<AgentFramework.AgentInstallerResponse> GetAgentInstaller(Guid controllerId)
        {
            Logger.Info("Get the agent installer from controller {0}", CAT, controllerId.ToString());

            AgentFramework.AgentInstallerResponse retVal = null;

            try
            {
                retVal = await controllers.AgentController.GetAgentInstaller(controllerId);
            }
            catch (AgentFramework.ControllerException ex)
            {
                ExceptionHelper.ThrowAsFault(ExceptionHelper.Convert(ex));
            }
            catch (OperationCanceledException)
            {
                Logger.Info("Get the agent installer: Cancelled", CAT);
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.Aborted));
            }
            catch (Exception ex)
            {
                Logger.Error("Get the agent installer: {0}", CAT, ex.ToString());
                HandleControllerCommunicationException(ex, "GetAgentInstaller");
                ExceptionHelper.ThrowAsFault(new WrapperControllerException(ControllerError.UnknownError));
            }

            return retVal;
        }

        /// <summary>
        /// The wrapper takes controller, policyGuid and deviceName, but the antivirus controller's
        /// NotifyPolicyChange takes policyGuid first, so the order changes at the call.
        /// </summary>
        public async Task<List<string>> DaldarioNotifyPolicyChange(Guid controller, string policyGuid, string deviceName)
        {
            List<string> retVal = null;
            Logger.Info(">> DaldarioNotifyPolicyChange", CAT);
            try
            {
                Logger.Info("DaldarioNotifyPolicyChange: Notifying device {0} of Daldario policy change", CAT, deviceName);

                retVal = await controllers.AntivirusController.NotifyPolicyChange(policyGuid, controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioNotifyPolicyChange");
                HandleSubagentException(ex, "DaldarioNotifyPolicyChange");
            }
            Logger.Info("<< DaldarioNotifyPolicyChange", CAT);

            return retVal;
        }

        public async Task<List<string>> DaldarioQuickScan(Guid controller, string deviceName)
        {
            List<string> retVal = null;
            Logger.Info(">> DaldarioQuickScan", CAT);
            try
            {
                Logger.Info("DaldarioQuickScan: Performing Daldario quick scan on device {0}", CAT, deviceName);

                // retVal stays null unless the quick scan call returns a list.
                retVal = await controllers.AntivirusController.QuickScan(controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioQuickScan");
                HandleSubagentException(ex, "DaldarioQuickScan");
            }
            Logger.Info("<< DaldarioQuickScan", CAT);

            return retVal;
        }

        /// <summary>
        /// Byte-array form of DaldarioQuickScan that calls QuickScanBytes. Its log lines and fault
        /// method name use the label KaspersykQuickScanByteArray.
        /// </summary>
        public async Task<List<byte[]>> DaldarioQuickScanByteArray(Guid controller, string deviceName)
        {
            List<byte[]> retVal = null;
            Logger.Info(">> KaspersykQuickScanByteArray", CAT);
            try
            {
                Logger.Info("KaspersykQuickScanByteArray: Performing Daldario quick scan on device {0}", CAT, deviceName);

                retVal = await controllers.AntivirusController.QuickScanBytes(controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "KaspersykQuickScanByteArray");
                HandleSubagentException(ex, "KaspersykQuickScanByteArray");
            }
            Logger.Info("<< KaspersykQuickScanByteArray", CAT);

            return retVal;
        }

        /// <summary>
        /// Same shape as DaldarioQuickScan, but it calls FullScan.
        /// </summary>
        public async Task<List<string>> DaldarioFullScan(Guid controller, string deviceName)
        {
            List<string> retVal = null;
            Logger.Info(">> DaldarioFullScan", CAT);
            try
            {
                Logger.Info("DaldarioFullScan: Performing Daldario full scan on device {0}", CAT, deviceName);

                retVal = await controllers.AntivirusController.FullScan(controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioFullScan");
                HandleSubagentException(ex, "DaldarioFullScan");
            }
            Logger.Info("<< DaldarioFullScan", CAT);

            return retVal;
        }

        /// <summary>
        /// Byte-array form of DaldarioFullScan that calls FullScanBytes, with the same error path.
        /// </summary>
        public async Task<List<byte[]>> DaldarioFullScanByteArray(Guid controller, string deviceName)
        {
            List<byte[]> retVal = null;
            Logger.Info(">> DaldarioFullScanByteArray", CAT);
            try
            {
                Logger.Info("DaldarioFullScanByteArray: Performing Daldario full scan on device {0}", CAT, deviceName);

                retVal = await controllers.AntivirusController.FullScanBytes(controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioFullScanByteArray");
                HandleSubagentException(ex, "DaldarioFullScanByteArray");
            }
            Logger.Info("<< DaldarioFullScanByteArray", CAT);

            return retVal;
        }

        /// <summary>
        /// The antivirus counterpart of UpdateLanguardDefinitions, with the same error path and the
        /// same null default.
        /// </summary>
        public async Task<List<string>> UpdateDaldarioDefinitions(Guid controller, string deviceName)
        {
            Logger.Info(">> UpdateDaldarioDefinitions", CAT);
            List<string> retVal = null;
            try
            {
                Logger.Info("UpdateDaldarioDefinitions: Updating Daldario definitions on device {0}", CAT, deviceName);

                retVal = await controllers.AntivirusController.UpdateDaldarioDefinitions(controller, deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "UpdateDaldarioDefinitions");
                HandleSubagentException(ex, "UpdateDaldarioDefinitions");
            }
            Logger.Info("<< UpdateDaldarioDefinitions", CAT);

            return retVal;
        }

        /// <summary>
        /// The four quarantine methods differ only in the QuarantineOperations value they pass:
        /// Scan here, then Delete, Restore and Get. daldarioId picks the entry, and listType
        /// selects the list.
        /// </summary>
        public async Task<List<AntivirusAgent.AddedListItem>> DaldarioRescan(Guid controller,
                                                                               string deviceName,
                                                                               string daldarioId,
                                                                               AntivirusAgent.ListType listType)
        {
            Logger.Info(">> DaldarioRescan", CAT);

            List<AntivirusAgent.AddedListItem> retVal = null;
            try
            {
                Logger.Info("DaldarioRescan: Rescanning threat with id {0}", CAT, daldarioId);

                retVal = await controllers.AntivirusController.QuarantineOperation(controller,
                                                                                   deviceName,
                                                                                   daldarioId,
                                                                                   listType,
                                                                                   AntivirusAgent.QuarantineOperations.Scan);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioRescan");
                HandleSubagentException(ex, "DaldarioRescan");
            }
            Logger.Info("<< DaldarioRescan", CAT);

            return retVal;
        }

        /// <summary>
        /// enableValue is forwarded as given, so true and false go through the same call and the
        /// same error path.
        /// </summary>
        public async Task DaldarioEnableProtection(Guid controller, string deviceName, bool enableValue)
        {
            Logger.Info(">> DaldarioEnableProtection for '{0}' - {1}", CAT, deviceName, enableValue);
            try
            {
                await controllers.AntivirusController.EnableProtection(controller, deviceName, enableValue);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioEnableProtection");
                HandleSubagentException(ex, "DaldarioEnableProtection");
            }
            Logger.Info("<< DaldarioEnableProtection", CAT);
        }

        /// <summary>
        /// Same call as DaldarioRescan, but with QuarantineOperations.Delete.
        /// </summary>
        public async Task<List<AntivirusAgent.AddedListItem>> DaldarioDelete(Guid controller,
                                                                               string deviceName,
                                                                               string daldarioId,
                                                                               AntivirusAgent.ListType listType)
        {
            Logger.Info(">> DaldarioDelete", CAT);

            List<AntivirusAgent.AddedListItem> retVal = null;
            try
            {
                Logger.Info("DaldarioDelete: Deleting threat with id {0}", CAT, daldarioId);

                retVal = await controllers.AntivirusController.QuarantineOperation(controller,
                                                                                   deviceName,
                                                                                   daldarioId,
                                                                                   listType,
                                                                                   AntivirusAgent.QuarantineOperations.Delete);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioDelete");
                HandleSubagentException(ex, "DaldarioDelete");
            }
            Logger.Info("<< DaldarioDelete", CAT);

            return retVal;
        }

        /// <summary>
        /// Same call as DaldarioRescan, but with QuarantineOperations.Restore.
        /// </summary>
        public async Task<List<AntivirusAgent.AddedListItem>> DaldarioRestore(Guid controller,
                                                                               string deviceName,
                                                                               string daldarioId,
                                                                               AntivirusAgent.ListType listType)
        {
            Logger.Info(">> DaldarioRestore", CAT);

            List<AntivirusAgent.AddedListItem> retVal = null;
            try
            {
                Logger.Info("DaldarioRestore: Restoring threat with id {0}", CAT, daldarioId);

                retVal = await controllers.AntivirusController.QuarantineOperation(controller,
                                                                                   deviceName,
                                                                                   daldarioId,
                                                                                   listType,
                                                                                   AntivirusAgent.QuarantineOperations.Restore);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioRestore");
                HandleSubagentException(ex, "DaldarioRestore");
            }
            Logger.Info("<< DaldarioRestore", CAT);

            return retVal;
        }

        /// <summary>
        /// Same call as DaldarioRescan, but with QuarantineOperations.Get.
        /// </summary>
        public async Task<List<AntivirusAgent.AddedListItem>> DaldarioGet(Guid controller,
                                                                            string deviceName,
                                                                            string daldarioId,
                                                                            AntivirusAgent.ListType listType)
        {
            Logger.Info(">> DaldarioGet", CAT);

            List<AntivirusAgent.AddedListItem> retVal = null;
            try
            {
                Logger.Info("DaldarioGet: Retrieving threat with id {0}", CAT, daldarioId);

                retVal = await controllers.AntivirusController.QuarantineOperation(controller,
                                                                                   deviceName,
                                                                                   daldarioId,
                                                                                   listType,
                                                                                   AntivirusAgent.QuarantineOperations.Get);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "DaldarioGet");
                HandleSubagentException(ex, "DaldarioGet");
            }
            Logger.Info("<< DaldarioGet", CAT);

            return retVal;
        }

        /// <summary>
        /// As in DaldarioNotifyPolicyChange, policyGuid moves to the first argument of the
        /// controller call. The exit log line uses the label EndPointSecurityApplyPolicy.
        /// </summary>
        public async Task<List<string>> EndPointSecurityNotifyPolicyChange(Guid controller, string policyGuid, string deviceName)
        {
            List<string> retVal = null;
            Logger.Info(">> EndPointSecurityNotifyPolicyChange", CAT);
            try
            {
                Logger.Info("EndPointSecurityNotifyPolicyChange: device {0}", CAT, deviceName);

                retVal = await controllers.EndPointSecurityController.NotifyPolicyChange(policyGuid,
                                                                                    controller,
                                                                                    deviceName);
            }
            catch (Exception ex)
            {
                HandleControllerCommunicationException(ex, "EndPointSecurityNotifyPolicyChange");
                HandleSubagentException(ex, "EndPointSecurityNotifyPolicyChange");
            }
            Logger.Info("<< EndPointSecurityApplyPolicy", CAT);

            return retVal;
        }

        #region Disposal

        /// <summary>
        /// Guards Dispose(bool), so a second call returns without touching objects that were
        /// already released.
        /// </summary>
        bool disposed;

        /// <summary>
        /// Calls Dispose(true) and then GC.SuppressFinalize, so the runtime skips any finalizer for
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false, nothing is released and only the flag is set. With true, the
        /// source is disposed, then the host is closed, then the repo is disposed. Each step is
        /// skipped when its field is null, which is the case for server and controllers when Start
        /// never ran.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                /* free managed resources */
                if (cts != null) cts.Dispose();
                if (server != null) server.Close();
                if (controllers != null) controllers.Dispose();
            }

            disposed = true;
        }

        #endregion
    }
}
