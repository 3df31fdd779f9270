/*
 * Authenticates a user against the platform over WCF, lists tenants and devices, and collects
 * debug log archives from connected controllers and from selected devices' agents and installed
 * subagents. Authenticate, directly or through a constructor, must run first: it stores the
 * principal and credentials that every later call puts on Thread.CurrentPrincipal. SetActiveTenant
 * supplies the tenant that GetDevices and agent collection pass to the services, and Data.Devices
 * must be filled before agent collection. Execute collects controller logs first, then agent logs,
 * each stage running targets in parallel with Parallel.ForEach and reporting through the shared
 * CustomTask's Status and Message. The wait timeout, in minutes, is read from configuration on
 * first use.
 */
using LANDETRO.Common;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.Authentication.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.WCF.Base.Elements;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using TroubleShooter.Core;

namespace TroubleShooter.Core.CustomTasks
{
    /// <summary>
    /// Login and selection state for one session. Password is decoded from SecurePassword on every
    /// read, so each read makes a new plain managed string.
    /// </summary>
    public class ControllerData
    {
        public string Username { get; set; }
        public string Password { get { return SecureStringToString(SecurePassword); } }
        public SecureString SecurePassword { get; set; }
        public List<string> Tenants { get; set; }
        public int SelectedTenantIndex { get; set; }
        /// <summary>
        /// Read by CollectAgentDebugLogs through the helper's Data property; only entries with
        /// IsSelected set are collected.
        /// </summary>
        public List<DeviceStatus> Devices { get; set; }

        /// <summary>
        /// Copies the secure string into an unmanaged Unicode buffer, builds a managed string from
        /// it, and zeroes and frees the buffer in the finally block so the unmanaged copy is
        /// cleared even when conversion throws.
        /// </summary>
        public string SecureStringToString(SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                // Also runs when allocation failed and valuePtr is still IntPtr.Zero.
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }

    public class AlraDexHelper : ICustomTask
    {
        #region Data
        /// <summary>
        /// Set only after a successful Authenticate. The private collectors read its user name and
        /// password to rebuild the principal, so they require an authenticated helper.
        /// </summary>
        private ClientCredentials authCredentials;
        /// <summary>
        /// Wait limit in minutes for each collection call; 0 means it has not been loaded yet.
        /// </summary>
        private int collectionTimeout;
        /// <summary>
        /// One callback instance shared by every ControllerManager client this helper opens.
        /// </summary>
        private ControllerCallback controllerCallback = new ControllerCallback(null, null, null);
        /// <summary>
        /// Serializes AddMessage, because parallel device workers append to the same
        /// CustomTask.Message.
        /// </summary>
        private readonly object messageLock = new object();
        #endregion Data

        #region Properties
        /// <summary>
        /// Tenant passed to CsClient and to CollectDebugLogs; stays null until SetActiveTenant is
        /// called.
        /// </summary>
        public string ActiveTenant { get; set; }
        public SEPPrincipal Principal { get; set; }
        /// <summary>
        /// Not assigned by this class; the caller must set it before CollectAgentDebugLogs, which
        /// reads Data.Devices.
        /// </summary>
        public ControllerData Data { get; set; }
        #endregion Properties

        #region C'tors
        /// <summary>
        /// Leaves the helper unauthenticated; Authenticate must be called before any other method.
        /// </summary>
        public AlraDexHelper()
        { }

        /// <summary>
        /// Any status other than Success becomes an InvalidOperationException, so an instance built
        /// this way always has a principal and stored credentials.
        /// </summary>
        public AlraDexHelper(string username, string password)
        {
            AUTH_STATUS status = Authenticate(username, password);
            if (status != AUTH_STATUS.Success)
                throw new InvalidOperationException(String.Format("Authenticate failed: {0}", status));
        }

        /// <summary>
        /// Applies the install folder's client settings before authenticating, so the
        /// authentication client is created with them when the folder exists.
        /// </summary>
        public AlraDexHelper(string username, string password, string installPath)
        {
            SetWCFClientSettings(installPath);
            AUTH_STATUS status = Authenticate(username, password);
            if (status != AUTH_STATUS.Success)
                throw new InvalidOperationException(String.Format("Authenticate failed: {0}", status));
        }
        #endregion C'tors

        #region Methods
        /// <summary>
        /// Opens a short-lived authentication client and stores the principal and credentials only
        /// if the call returns. A fault whose event ID maps to SuperUserExpectedError yields
        /// SuperUserExpected, other service faults yield Fail, and any other exception yields
        /// Error.
        /// </summary>
        public AUTH_STATUS Authenticate(string username, string password)
        {
            try
            {
                var credentials = new ClientCredentials(username, password);

                // Authenticate SEP user
                using (var client = new SEPClient<IAuthentication, SEPFormsInspector>(credentials))
                {
                    this.Principal = client.Client.Authenticate();
                    // Saved only after the service call returns, so a failed attempt keeps
                    // whatever credentials were stored before.
                    this.authCredentials = credentials;
                }

                Log.Info("Authenticate succeeded <<");
                return AUTH_STATUS.Success;
            }
            catch (System.ServiceModel.FaultException<SEPWCFException> ex)
            {
                Log.Error(String.Format("Authenticate failed: {0}", ex));

                // The event ID's decimal text is parsed as an enum value. An exception from this
                // cast or parse is not caught by the later catch clause and leaves the method.
                int eventId = ((LocalizedException)ex.Detail).GetMessageEventLogID();
                SEPWCFErrorType error = (SEPWCFErrorType)Enum.Parse(typeof(SEPWCFErrorType), eventId.ToString());

                if (error == SEPWCFErrorType.SuperUserExpectedError)
                {
                    return AUTH_STATUS.SuperUserExpected;
                }

                return AUTH_STATUS.Fail;
            }
            catch (Exception ex)
            {
                Log.Error(String.Format("Authenticate failed: {0}", ex));
                return AUTH_STATUS.Error;
            }
        }

        /// <summary>
        /// Installs the stored principal on this thread and reads its SEPFormsIdentity. A super
        /// user gets the SuperUserFor list; anyone else gets a one-element list holding their
        /// company name.
        /// </summary>
        public List<string> GetTenants()
        {
            var list = new List<string>();

            // Thread.CurrentPrincipal is per thread, so it is set again here before the identity
            // is read.
            Thread.CurrentPrincipal = this.Principal;
            var identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;

            if (identity.IsSuperUser)
            {
                list = identity.SuperUserFor;
            }
            else
            {
                list = new List<string> { identity.CompanyName };
            }

            return list;
        }

        /// <summary>
        /// Switches the identity's active company and records the tenant. Call it before GetDevices
        /// and the collectors, which pass ActiveTenant to the services.
        /// </summary>
        public void SetActiveTenant(string tenant)
        {
            Thread.CurrentPrincipal = this.Principal;
            var identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;

            identity.SetActiveCompany(tenant);

            this.ActiveTenant = tenant;
        }

        /// <summary>
        /// Queries the configuration service for the active tenant's devices, skips devices in the
        /// unclassified group, and marks each returned device as selected. On an exception the
        /// error is logged and the devices added so far are returned.
        /// </summary>
        public List<DeviceStatus> GetDevices()
        {
            var devices = new List<DeviceStatus>();
            try
            {
                Thread.CurrentPrincipal = this.Principal;
                var cs = new CsClient(this.ActiveTenant, false);
                foreach (var device in cs.GetDevices(this.ActiveTenant).Devices)
                {
                    if (device.ParentGuid != Group.UNCLASSIFIED_GRP_GUID)
                    {
                        devices.Add(new DeviceStatus(device.FriendlyName, device.AgentStatus, device.ServiceStatuses) { IsSelected = true });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(String.Format("Error: Failure when Getting Devices: {0}", ex));
            }
            return devices;
        }

        /// <summary>
        /// Runs devices in parallel. Within a device it collects the agent component first, then
        /// each installed subagent in order. A failure or cancellation in one device is caught
        /// inside its own worker, so the other devices still run.
        /// </summary>
        public void CollectAgentDebugLogs(CustomTask custom, string targetPath, CancellationToken ct)
        {
            Log.Info(String.Format("CollectAgentDebugLogs >> target={0}", targetPath));

            // GetCollectionTimeout never leaves the value at 0, so the configuration is read at
            // most once per instance, by whichever collector runs first.
            if (this.collectionTimeout == 0)
            {
                GetCollectionTimeout();
            }

            // With no devices it returns without changing the task status.
            if (this.Data.Devices == null || this.Data.Devices.Count == 0)
            {
                Log.Warn(String.Format("CollectAgentDebugLogs Devices list is {0}. No logs from devices will be collected.",
                    this.Data.Devices == null ? "null" : "empty"));
                return;
            }

            Parallel.ForEach(this.Data.Devices, device =>
            {
                // Stays empty until a selected device starts processing. AddMessage ignores empty
                // names, so a failure before that point adds no message.
                string deviceName = string.Empty;
                // Tracks the component in progress so a failure message names it: VizualAgent
                // first, then each subagent's component as it is reached.
                Component component = Component.VizualAgent;
                try
                {
                    // The token is not passed to Parallel.ForEach, so every remaining device still
                    // starts, sees the cancellation here and sets CANCELED itself.
                    ct.ThrowIfCancellationRequested();
                    if (device.IsSelected)
                    {
                        Log.Info(String.Format("CollectAgentDebugLogs >> device={0}", device.DeviceText));
                        deviceName = device.Device;
                        CollectAgentDebugLogs(device, component, targetPath);

                        for (int i = 0; i < device.ServiceStatuses.Count; ++i)
                        {
                            ct.ThrowIfCancellationRequested();
                            Log.Info(String.Format("CollectAgentDebugLogs >> device={0}, Service={1} - SubagentStatus={2}",
                                device.DeviceText, device.ServiceStatuses[i].Service, device.ServiceStatuses[i].SubagentStatus));
                            // Only subagents whose status is Installed are collected; other
                            // services are logged and skipped.
                            if (device.ServiceStatuses[i].SubagentStatus == AgentStatus.Installed)
                            {
                                component = ServiceToComponent(device.ServiceStatuses[i].Service);
                                CollectAgentDebugLogs(device, component, targetPath);
                            }
                        }
                    }
                }
                catch (OperationCanceledException oce)
                {
                    Log.Info(String.Format("Collecting Agent DebugLogs from Devices canceled: {0}", oce));
                    custom.Status = TASK_STATUS.CANCELED;
                }
                catch (Exception ex)
                {
                    AddMessage(custom, component, deviceName);

                    custom.Status = TASK_STATUS.FAILED;
                    Log.Error(String.Format("Error: Failure when Collecting Agent DebugLogs from Devices: {0}", ex));
                }
            });
        }

        /// <summary>
        /// Antimalware maps to AntivirusSubagent; every other service, Antispam included, maps to
        /// LanguardSubagent.
        /// </summary>
        private Component ServiceToComponent(Service service)
        {
            Component component = Component.LanguardSubagent;
            switch (service)
            {
                case global::LANDETRO.SEP.Core.ConfigurationService.Base.Service.Antimalware:
                    component = Component.AntivirusSubagent;
                    break;
                case global::LANDETRO.SEP.Core.ConfigurationService.Base.Service.Antispam:
                    component = Component.LanguardSubagent;
                    break;
                default:
                    component = Component.LanguardSubagent;
                    break;

            }
            return component;
        }

        /// <summary>
        /// Rebuilds the principal from the stored credentials on the running thread, opens a
        /// per-call admin ControllerManager client and requests the component's logs for the tenant
        /// and device. It waits up to the timeout, then writes all returned chunks to
        /// targetPath/device/&lt;Component&gt;-Logs.zip.
        /// </summary>
        private void CollectAgentDebugLogs(DeviceStatus device, Component component, string targetPath)
        {
            Log.Info(String.Format("CollectAgentDebugLogs >> device={0}, usr={1}, cmp={2}, targetPath={3}",
                device.DeviceText, this.authCredentials.Username, component, targetPath));

            // Set on each call, so whichever thread runs this call carries the stored user name
            // and password when the admin client is created.
            Thread.CurrentPrincipal = new SEPPrincipal(new SEPFormsIdentity(this.authCredentials.Username, this.authCredentials.Password, string.Empty));
            Log.Info(String.Format("CollectAgentDebugLogs >> set Thread.CurrentPrincipal && [Auth=Adm] - device={0}, usr={1}, cmp={2}, targetPath={3}",
                device.DeviceText, this.authCredentials.Username, component, targetPath));

            using (var client = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.ADMIN, ClientLifeTime.PER_CALL))
            {
                Log.Info(String.Format("ControllerManager CollectAgentDebugLogs [Auth=Adm] >> device={0}, cmp={1}, targetPath={2}, collectionTimeout={3}",
                    device.DeviceText, component, targetPath, collectionTimeout));
                var task = client.Client.CollectDebugLogs(component, this.ActiveTenant, device.Device);
                // Minutes become milliseconds, for example 5 * 60 * 1000 = 300000. A timeout just
                // returns false. A faulted task makes Wait throw AggregateException, which the
                // calling worker treats as a failure.
                task.Wait(this.collectionTimeout * 60 * 1000);
                Log.Info(String.Format("ControllerManager CollectAgentDebugLogs >> device={0}, cmp={1}, targetPath={2}, collectionTimeout={3}, taskStatus={4}",
                    device.DeviceText, component, targetPath, collectionTimeout, task.Status));

                // A task still running after the wait leaves no file and raises no error.
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    List<byte[]> resultList = task.Result;

                    if (resultList != null && resultList.Count > 0)
                    {
                        // Chunks are joined in list order; chunks of 3 and 2 bytes give a 5-byte
                        // archive.
                        byte[] buffer = resultList.SelectMany(b => b).ToArray<byte>();

                        string finalPath = Path.Combine(targetPath, device.Device);
                        Directory.CreateDirectory(finalPath);

                        // FileMode.Create overwrites an archive of the same component already in
                        // that device folder.
                        using (FileStream fs = new FileStream(Path.Combine(finalPath, String.Format("{0}-Logs.zip", component.ToString())), FileMode.Create, FileAccess.Write))
                        {
                            fs.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
            }

            Log.Info(String.Format("CollectAgentDebugLogs << device={0}, usr={1}, cmp={2}, targetPath={3}",
                device.DeviceText, this.authCredentials.Username, component, targetPath));
        }

        /// <summary>
        /// Lists controllers under every connected concentrator with an admin client, keeps those
        /// whose Guid parses, and collects each in parallel. Unlike the agent path, a failure
        /// replaces the message with a fixed text that names no controller.
        /// </summary>
        public void CollectControllerDebugLogs(CustomTask custom, string targetPath, CancellationToken ct)
        {
            Log.Info(String.Format("CollectControllerDebugLogs >> target={0}", targetPath));

            if (this.collectionTimeout == 0)
            {
                GetCollectionTimeout();
            }

            // Set before the listing call so the admin client that reads ConnectedConcentrators is
            // created under the stored credentials.
            Thread.CurrentPrincipal = new SEPPrincipal(new SEPFormsIdentity(this.authCredentials.Username, this.authCredentials.Password, string.Empty));
            Log.Info(String.Format("CollectControllerDebugLogs >> set Thread.CurrentPrincipal && [Auth=Adm] - usr={0}, targetPath={1}",
                this.authCredentials.Username, targetPath));

            var controllerIds = new List<Tuple<Guid, string>>();

            // Collect logs from all Controllers
            using (var client = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.ADMIN, ClientLifeTime.PER_CALL))
            {
                IReadOnlyDictionary<string, List<ControllerInfo>> connected = client.Client.ConnectedConcentrators;
                foreach(var concentrator in connected)
                {
                    foreach (var controllerInfo in concentrator.Value.ToList())
                    {
                        Guid guidId;
                        // Controllers whose Guid text does not parse are skipped without a log
                        // entry.
                        if (Guid.TryParse(controllerInfo.Guid, out guidId))
                        {
                            controllerIds.Add(new Tuple<Guid, string>(guidId, controllerInfo.Hostname));
                        }
                    }
                }
            }

            // With no usable controllers it returns without changing the task status.
            if (controllerIds.Count == 0)
            {
                Log.Warn(String.Format("CollectControllerDebugLogs: No Controllers connected to Platform. No logs from Controllers will be collected."));
                return;
            }

            Parallel.ForEach(controllerIds, controllerId =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    Log.Info(String.Format("CollectControllerDebugLogs >> controller={0}", controllerId.ToString()));
                    CollectControllerDebugLogs(controllerId, targetPath);
                }
                catch (OperationCanceledException oce)
                {
                    Log.Info(String.Format("Collecting Controller DebugLogs canceled: {0}", oce.ToString()));
                    custom.Status = TASK_STATUS.CANCELED;
                }
                catch (Exception ex)
                {
                    // Assigned outside messageLock and overwrites any earlier message rather than
                    // appending.
                    custom.Message = String.Format(TroubleShooter.OG.Properties.Resources.Msg_AlraDex_Ctrl, TroubleShooter.OG.Properties.Resources.Name_AlraDex);
                    custom.Status = TASK_STATUS.FAILED;
                    Log.Error(String.Format("Error: Failure when Collecting Controller DebugLogs: {0}", ex.ToString()));
                }
            });
        }

        /// <summary>
        /// Same request, wait and write sequence as the device collector, keyed by controller Guid.
        /// It writes to targetPath/Controller_&lt;hostname&gt;/Controller_&lt;guid&gt;.zip.
        /// </summary>
        private void CollectControllerDebugLogs(Tuple<Guid, string> controllerId, string targetPath)
        {
            Log.Info(String.Format("CollectControllerDebugLogs >> usr={0}, targetPath={1}",
                                   this.authCredentials.Username, targetPath));

            Thread.CurrentPrincipal = new SEPPrincipal(new SEPFormsIdentity(this.authCredentials.Username, this.authCredentials.Password, string.Empty));
            Log.Info(String.Format("CollectControllerDebugLogs >> set Thread.CurrentPrincipal && [Auth=Adm] - usr={0}, targetPath={1}",
                this.authCredentials.Username, targetPath));

            using (var client = new SEPClient<IControllerManager, SEPFormsInspector>(controllerCallback, Authentication.ADMIN, ClientLifeTime.PER_CALL))
            {
                Log.Info(String.Format("ControllerManager CollectControllerDebugLogs [Auth=Adm] >> targetPath={0}, collectionTimeout={1}",
                                       targetPath, collectionTimeout));
                var task = client.Client.CollectControllerDebugLogs(controllerId.Item1);
                task.Wait(this.collectionTimeout * 60 * 1000);
                Log.Info(String.Format("ControllerManager CollectControllerDebugLogs >> targetPath={0}, collectionTimeout={1}, taskStatus={2}",
                                       targetPath, collectionTimeout, task.Status));

                if (task.Status == TaskStatus.RanToCompletion)
                {
                    List<byte[]> resultList = task.Result;

                    if (resultList != null && resultList.Count > 0)
                    {
                        byte[] buffer = resultList.SelectMany(b => b).ToArray<byte>();

                        // The hostname names the folder and the Guid names the file, so two
                        // controllers with the same hostname share a folder but keep separate
                        // archives.
                        string folderName = String.Format("Controller_{0}", controllerId.Item2);
                        string finalPath = Path.Combine(targetPath, folderName);
                        Directory.CreateDirectory(finalPath);

                        using (FileStream fs = new FileStream(Path.Combine(finalPath, String.Format("Controller_{0}.zip", controllerId.Item1)), FileMode.Create, FileAccess.Write))
                        {
                            fs.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
            }

            Log.Info(String.Format("CollectControllerDebugLogs << usr={0}, targetPath={1}",
                                   this.authCredentials.Username, targetPath));
        }

        /// <summary>
        /// Reads appSettings "collectDebugLogsTimeout" as minutes. A missing or non-numeric value
        /// parses to 0 and, like an explicit "0", becomes 5; "12" stays 12.
        /// </summary>
        private void GetCollectionTimeout()
        {
            this.collectionTimeout = 0;
            Int32.TryParse(ConfigurationManager.AppSettings["collectDebugLogsTimeout"], out this.collectionTimeout);
            if (this.collectionTimeout == 0)
            {
                this.collectionTimeout = 5;
            }
        }

        /// <summary>
        /// Uses &lt;installPath&gt;/Core/Data as the WCF client settings folder only if it exists;
        /// otherwise the current setting is left unchanged.
        /// </summary>
        public void SetWCFClientSettings(string installPath)
        {
            var clientSettings = Path.Combine(installPath, "Core", "Data");
            var fi = new DirectoryInfo(clientSettings);
            if (fi.Exists)
            {
                WCFEnvironment.ClientSettingsPath = clientSettings;
            }
        }
        #endregion Methods

        /// <summary>
        /// Agent logs go under TargetFolder/customTask.Folder, and controller logs go under a fixed
        /// "AlraDex Controllers" folder beside it. The agent stage still starts after a cancelled
        /// controller stage; its per-device token checks end it.
        /// </summary>
        public void Execute(ProductModel model, CustomTask customTask, CancellationToken ct)
        {
            string targetPath = Path.Combine(model.TargetFolder, customTask.Folder);
            string targetPathCtrl = Path.Combine(model.TargetFolder, "AlraDex Controllers");

            if (!Directory.Exists(targetPath))
            {
                // Directory.CreateDirectory also creates any missing parent folders. The
                // controller folder is not created here but on each successful write.
                Directory.CreateDirectory(targetPath);
            }
            CollectControllerDebugLogs(customTask, targetPathCtrl, ct);
            CollectAgentDebugLogs(customTask, targetPath, ct);
        }

        /// <summary>
        /// Does nothing when the task is null or the device name is empty. The first failure sets
        /// the message, and later ones are appended on new lines under the lock, so concurrent
        /// appends are not lost.
        /// </summary>
        private void AddMessage(CustomTask custom, Component component, string deviceName)
        {
            // This if has no braces and governs the whole lock statement.
            if ((custom != null) && !string.IsNullOrEmpty(deviceName))
            lock (messageLock)
            {
                if (string.IsNullOrEmpty(custom.Message))
                {
                    custom.Message = string.Format(TroubleShooter.OG.Properties.Resources.Msg_AlraDex,
                                        TroubleShooter.OG.Properties.Resources.Name_AlraDex, component.ToString(), deviceName);
                }
                else
                {
                    custom.Message = String.Format("{0}{1}{2}", custom.Message, Environment.NewLine,
                                        string.Format(TroubleShooter.OG.Properties.Resources.Msg_AlraDex,
                                        TroubleShooter.OG.Properties.Resources.Name_AlraDex, component.ToString(), deviceName));
                }
            }
        }

    }

    /// <summary>
    /// One device row for collection: name, agent status, per-service statuses and a selection
    /// flag. The parameterless constructor leaves ServiceStatuses null.
    /// </summary>
    public class DeviceStatus
    {
        #region Data
        private string device = string.Empty;
        private bool isSelected;
        private AgentStatus status = AgentStatus.None;
        private List<ServiceStatus> serviceStatuses;
        #endregion Data
                        
        #region C'tors
        public DeviceStatus()
        { }

        public DeviceStatus(string device, AgentStatus status, List<ServiceStatus> serviceStatuses)
        {
            this.device = device;
            this.status = status;
            this.serviceStatuses = serviceStatuses;
        }
        #endregion C'tors

        #region Properties
        public string Device
        {
            get { return this.device; }
            set { this.device = value; }
        }

        public AgentStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public List<ServiceStatus> ServiceStatuses
        {
            get { return this.serviceStatuses; }
            set { this.serviceStatuses = value; }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set { this.isSelected = value; }
        }

        /// <summary>
        /// Name, two spaces, then the status in brackets, for example "PC01  [None]".
        /// </summary>
        public string DeviceText
        {
            get { return String.Format("{0}  [{1}]", this.device, this.status); }
        }
        #endregion Properties
    }

    /// <summary>
    /// Results of Authenticate; the authenticating constructors throw for anything but Success.
    /// </summary>
    public enum AUTH_STATUS
    {
        Success,
        Fail,
        Error,
        SuperUserExpected
    }
}
