// Stands in for the agent's services (patch scanning, antivirus, endpoint security, debug) and the controller's discovery: answers
// each forwarded operation with a result made from the request and the machine the stand-in runs on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Xml.Linq;
using System.Threading.Tasks;
using AgentFramework;
using IntegratorController;

namespace StandInAgent
{
    public partial class AgentOperations
    {
        // service ids of the server-side services (ServiceId attributes)
        public const ushort LanGuardService = 9;
        public const ushort LanGuardDebugService = 13;
        public const ushort AntivirusService = 15;
        public const ushort EndPointSecurityService = 18;
        public const ushort MasterAgentService = 11;
        public const ushort AgentDebugService = 12;
        public const ushort ControllerService = 2;
        public const ushort ControllerDebugService = 7;
        public const ushort ComputerDiscoveryService = 3;

        private readonly AgentClient client;
        private readonly List<string> logLines = new List<string>();
        private readonly Dictionary<ushort, int> debugLevels = new Dictionary<ushort, int>();

        public string AgentName { get; private set; }
        public string AgentId { get; private set; }

        /// <summary>
        /// The file of patches the scan reports missing (a missing_hotfixes element)
        /// </summary>
        public string MissingPatchesFile { get; set; }

        /// <summary>
        /// Settings the agent last fetched from the server, by service id
        /// </summary>
        public Dictionary<ushort, GetSettingsResult> FetchedSettings { get; private set; }

        public AgentOperations(AgentClient client, string agentName, string agentId)
        {
            this.client = client;
            AgentName = agentName;
            AgentId = agentId;
            FetchedSettings = new Dictionary<ushort, GetSettingsResult>();
        }

        internal void AddLogLine(string line)
        {
            lock (logLines)
            {
                logLines.Add(DateTime.UtcNow.ToString("o") + " " + line);
            }
        }

        /// <summary>
        /// Messages the agent was asked to show, newest last
        /// </summary>
        public List<string> ShownMessages { get; } = new List<string>();

        /// <summary>
        /// Answer to one request of the server: forwarded requests get one result per destination,
        /// the controller's own services answer directly.
        /// </summary>
        public HttpComm.Message Answer(HttpComm.Message request)
        {
            ushort service = RequestType.GetServiceId(request.type);
            ushort method = RequestType.GetMethodId(request.type);
            if (service == ControllerService && method == 1)
            {
                return ServiceResponse.Create(request, new ControllerInfo()
                {
                    ID = client.ControllerId.ToString(),
                    tenantID = client.TenantKey,
                    hostName = Environment.MachineName,
                    address = System.Net.IPAddress.Loopback
                });
            }
            if (service == ControllerDebugService && method == 1)
            {
                return ServiceResponse.Create(request, new DebugSeverityLevel() { severityLevel = GetLevel(service) });
            }
            if (service == ControllerDebugService && method == 2)
            {
                lock (debugLevels) { debugLevels[service] = ProtoBufDataSerializer.Deserialize<DebugSeverityLevel>(request.data).severityLevel; }
                return ServiceResponse.CreateEmpty(request);
            }
            if (service == ComputerDiscoveryService && method == 1)
            {
                return ServiceResponse.Create(request, Discover(ProtoBufDataSerializer.Deserialize<DiscoveryParameters>(request.data)));
            }
            if (service == ComputerDiscoveryService && method == 2)
            {
                return ServiceResponse.CreateEmpty(request);
            }
            HttpComm.Message controllerAnswer = AnswerController(request, service, method);
            if (controllerAnswer != null)
            {
                return controllerAnswer;
            }
            if (service != ForwardService.ForwardServiceId)
            {
                return MessageHelper.CreateExceptionMessage(request.id, (int)ControllerErrorCode.UnknownError, (int)HResult.E_INVALIDARG);
            }

            var forward = ProtoBufDataSerializer.Deserialize<HttpComm.ForwardMessage>(request.data);
            var results = new ResultsList();
            foreach (string destination in forward.destinations)
            {
                results.agentresult.Add(AnswerFor(destination, forward.wrappedMessage));
            }
            return ServiceResponse.Create(request, results);
        }

        private ResultsList.AgentResult AnswerFor(string destination, HttpComm.Message request)
        {
            var result = new ResultsList.AgentResult() { name = destination };
            if (!IsThisAgent(destination))
            {
                result.errorCode = (int)AgentErrorCode.AgentNotFound;
                result.data = Encoding.UTF8.GetBytes("Agent " + destination + " is not connected to this controller.");
                return result;
            }
            try
            {
                result.data = Run(RequestType.GetServiceId(request.type), RequestType.GetMethodId(request.type), request.data ?? new byte[0]);
            }
            catch (Exception ex)
            {
                result.errorCode = (int)GeneralErrorCode.UnknownError;
                result.systemErrorCode = (int)HResult.E_FAIL;
                result.data = Encoding.UTF8.GetBytes(ex.Message);
            }
            return result;
        }

        private bool IsThisAgent(string destination)
        {
            return string.Equals(destination, AgentName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(destination, AgentId, StringComparison.OrdinalIgnoreCase);
        }

        private byte[] Run(ushort service, ushort method, byte[] data)
        {
            if (service == LanGuardService)
            {
                switch (method)
                {
                    case 1: return Text(ScanReport(ProtoBufDataSerializer.Deserialize<IntegratorLanGuard.ScanParameters>(data).profile));
                    case 2: return Text("Definitions updated on " + AgentName + " at " + DateTime.UtcNow.ToString("o"));
                    case 3:
                    case 4:
                        var patches = ProtoBufDataSerializer.Deserialize<IntegratorLanGuard.UpdatePatchesParameters>(data);
                        return Text((method == 3 ? "Deployed: " : "Uninstalled: ") + string.Join(",", patches.fileDigests));
                }
            }
            if (service == MasterAgentService)
            {
                switch (method)
                {
                    case 1: return Text(typeof(AgentOperations).Assembly.GetName().Version.ToString());
                    case 2:
                    case 3:
                        var shutdown = ProtoBufDataSerializer.Deserialize<Agent.ShutdownParameters>(data);
                        client.WriteLog(string.Format("{0} in {1} min (forced {2}): {3}", method == 2 ? "reboot" : "shutdown", shutdown.minutes, shutdown.forced, shutdown.messageText));
                        return Text("accepted");
                    case 4:
                        var message = ProtoBufDataSerializer.Deserialize<Agent.MessageParameters>(data);
                        lock (ShownMessages) { ShownMessages.Add(message.messageText); }
                        client.WriteLog("message shown: " + message.messageText);
                        return Text("shown");
                    case 5: return ProtoBufDataSerializer.Serialize(SystemInfoOfThisMachine());
                }
            }
            if (service == LanGuardDebugService || service == AntivirusService || service == EndPointSecurityService || service == AgentDebugService)
            {
                switch (method)
                {
                    case 1: return Text(GetLevel(service).ToString());
                    case 2:
                        lock (debugLevels) { debugLevels[service] = ProtoBufDataSerializer.Deserialize<DebugSeverityLevel>(data).severityLevel; }
                        return Text("");
                    case 3: return CollectLogs();
                }
            }
            if (service == AntivirusService)
            {
                switch (method)
                {
                    case 4: return Text("Quick scan finished on " + AgentName + ": 0 threats.");
                    case 5: return Text("Full scan finished on " + AgentName + ": 0 threats.");
                    case 6: return Text("Antivirus definitions updated on " + AgentName + ".");
                    case 7: return Quarantine(ProtoBufDataSerializer.Deserialize<IntegratorAntivirus.QuarantineParams>(data));
                    case 12: return NewSettings(service, 4, (byte)2, ProtoBufDataSerializer.Deserialize<NewSettingsParameters>(data));
                }
            }
            if (service == EndPointSecurityService && method == 4)
            {
                return NewSettings(service, 1, (byte)3, ProtoBufDataSerializer.Deserialize<NewSettingsParameters>(data));
            }
            throw new NotSupportedException(string.Format("No operation {0} in service {1}.", method, service));
        }

        /// <summary>
        /// Tells the server this agent runs (Agent service, Awake); true once the server answered.
        /// </summary>
        public bool Announce()
        {
            try
            {
                var awake = new Agent.AwakeParameters() { fullyQualifiedDomainName = AgentName };
                awake.ipAddresses.Add("127.0.0.1");
                HttpComm.Message answer = client.SendAgentRequest(0, MasterAgentService, (ushort)Agent.ServiceCallback.Awake, AgentId, AgentName, ProtoBufDataSerializer.Serialize(awake));
                client.WriteLog("announced, answer flags " + answer.flags);
                return true;
            }
            catch (Exception ex)
            {
                client.WriteLog("announce failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks the server for this controller's settings (Controller service, GetSettings): the
        /// server has settings only for a controller it holds in a tenant.
        /// </summary>
        public bool ControllerIsEnrolled()
        {
            try
            {
                HttpComm.Message answer = client.SendRequest(0, ControllerService, 1, ProtoBufDataSerializer.Serialize(new GetSettingsParameters()));
                return answer != null && answer.flags != (int)MessageFlags.ExceptionMessageFlag
                    && ProtoBufDataSerializer.Deserialize<GetSettingsResult>(answer.data ?? new byte[0]).settings != null;
            }
            catch (Exception ex)
            {
                client.WriteLog("settings not fetched: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The computers of this controller's network that logged on since the given time: the stand-in
        /// knows only the machine it runs on, in use now.
        /// </summary>
        private static DiscoveryResult Discover(DiscoveryParameters parameters)
        {
            var result = new DiscoveryResult();
            long now = DateTime.UtcNow.ToFileTimeUtc();
            if (now >= parameters.lastLogon)
            {
                result.devices.Add(new DeviceObject()
                {
                    name = Environment.MachineName,
                    type = ComputerType.Workstation,
                    operatingSystem = Environment.OSVersion.Platform.ToString(),
                    osVersion = Environment.OSVersion.Version.ToString(),
                    lastLogon = now
                });
            }
            result.detail = result.devices.Count == 0 ? DiscoveryResultDetail.NoDevicesDetectedForTheCurrentFilter : DiscoveryResultDetail.Unknown;
            return result;
        }

        private SystemInfo SystemInfoOfThisMachine()
        {
            var info = new SystemInfo()
            {
                deviceType = SystemInfo.DeviceType.Workstation,
                operatingSystem = new AgentFramework.WMI.OperatingSystem()
                {
                    caption = ThisMachine.OsName,
                    buildNumber = Environment.OSVersion.Version.Build.ToString(),
                    csName = AgentName,
                    osArchitecture = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit",
                    systemDrive = Path.GetPathRoot(Environment.SystemDirectory.Length > 0 ? Environment.SystemDirectory : "/")
                },
                processor = new List<AgentFramework.WMI.Processor>()
                {
                    new AgentFramework.WMI.Processor() { name = "cpu", numberOfLogicalProcessors = (uint)Environment.ProcessorCount, addressWidth = (ushort)(IntPtr.Size * 8) }
                },
                bios = new AgentFramework.WMI.BIOS()
                {
                    name = ThisMachine.Dmi("bios_version", "not reported"),
                    caption = ThisMachine.Dmi("bios_version", "not reported"),
                    manufacturer = ThisMachine.Dmi("bios_vendor", "not reported"),
                    serialNumber = ThisMachine.Dmi("product_serial"),
                    releaseDate = DateTime.TryParseExact(ThisMachine.Dmi("bios_date"), "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime released) ? released : (DateTime?)null
                },
                physicalMemory = new List<AgentFramework.WMI.PhysicalMemory>() { new AgentFramework.WMI.PhysicalMemory() { capacity = ThisMachine.MemInfoKb("MemTotal") * 1024 } },
                userProfile = new List<AgentFramework.WMI.UserProfile>() { new AgentFramework.WMI.UserProfile() { sID = Environment.UserName, lastUseTime = DateTime.UtcNow } },
                // the root's drive too where the machine (a container) doesn't call it fixed: the store takes no empty list
                logicalDisk = DriveInfo.GetDrives().Where(d => d.IsReady && (d.DriveType == DriveType.Fixed || d.Name == "/")).Select(d => new AgentFramework.WMI.LogicalDisk()
                {
                    name = d.Name,
                    fileSystem = d.DriveFormat,
                    size = (ulong)d.TotalSize,
                    freeSpace = (ulong)d.AvailableFreeSpace,
                    volumeName = d.VolumeLabel
                }).ToList(),
                // adapters with an address, as an agent reports its IP-enabled ones: an empty list reaches the store as none
                networkAdapterConfiguration = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Where(n => n.GetIPProperties().UnicastAddresses.Count > 0).Select(n => new AgentFramework.WMI.NetworkAdapterConfiguration()
                {
                    description = n.Description,
                    macAddress = n.GetPhysicalAddress().ToString(),
                    ipAddress = n.GetIPProperties().UnicastAddresses.Select(a => a.Address.ToString()).ToList()
                }).ToList()
            };
            return info;
        }

        private int GetLevel(ushort service)
        {
            lock (debugLevels)
            {
                int level;
                return debugLevels.TryGetValue(service, out level) ? level : 1;
            }
        }

        private static byte[] Text(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// The scan document the server's patch and asset-tracking stores read (Data/Scan/hosts/host):
        /// this machine's OS, hardware and installed packages, and the missing patches of
        /// MissingPatchesFile (a missing_hotfixes element of product/hotfix entries).
        /// </summary>
        private string ScanReport(string profile)
        {
            XElement missing = File.Exists(MissingPatchesFile ?? "") ? XElement.Load(MissingPatchesFile) : new XElement("missing_hotfixes");
            missing.Name = "missing_hotfixes";
            var tables = new[] { "Software", "SoftwareDetail", "SoftwareUpdate", "AntiPhishingSoftware", "AntispywareSoftware", "AntivirusSoftware",
                "BackupClientSoftware", "DataLossPreventionSoftware", "DeviceAccessControlSoftware", "DiskEncryptionSoftware", "FirewallSoftware",
                "HealthAgentSoftware", "InstantMessengerSoftware", "P2pSoftware", "PatchManagementSoftware", "UrlFilteringSoftware",
                "VirtualMachineSoftware", "VpnClientSoftware", "WebBrowserSoftware" };
            var host = new XElement("host", new XAttribute("visible", 1),
                new XElement("hostname", AgentName),
                new XElement("ip", "127.0.0.1"),
                new XElement("os", ThisMachine.OsName),
                new XElement("StartTime", DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture)),
                new XElement("ComputerSystem",
                    new XElement("Manufacturer", ThisMachine.Dmi("sys_vendor")),
                    new XElement("ModelName", ThisMachine.Dmi("product_name")),
                    new XElement("SerialNumber", ThisMachine.Dmi("product_serial")),
                    new XElement("FormFactor", 0)),
                new XElement("Motherboard",
                    new XAttribute("BoardManufacturer", ThisMachine.Dmi("board_vendor")),
                    new XAttribute("BoardProductName", ThisMachine.Dmi("board_name")),
                    new XAttribute("BiosVendor", ThisMachine.Dmi("bios_vendor")),
                    new XAttribute("BiosVersion", ThisMachine.Dmi("bios_version")),
                    new XAttribute("BiosReleaseDate", ThisMachine.Dmi("bios_date"))),
                new XElement("Memory",
                    new XAttribute("PhysicalMemory", ThisMachine.MemInfoKb("MemTotal") / 1024),
                    new XAttribute("FreePhysicalMemory", ThisMachine.MemInfoKb("MemFree") / 1024),
                    new XAttribute("VirtualMemory", ThisMachine.MemInfoKb("SwapTotal") / 1024),
                    new XAttribute("FreeVirtualMemory", ThisMachine.MemInfoKb("SwapFree") / 1024)),
                new XElement("transports", System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n =>
                    new XElement(n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 ? "device_phisical_wireless" : "device_phisical_wired",
                        new XElement("CardName", n.Name),
                        new XElement("MACAddress", n.GetPhysicalAddress().ToString()),
                        new XElement("IPAddresses", string.Join(",", n.GetIPProperties().UnicastAddresses.Select(a => a.Address.ToString())))))),
                new XElement("alerts", missing),
                new XElement("hotfixes"),
                new XElement("apps_installed", ThisMachine.InstalledPackages().Select(p =>
                    new XElement("app", new XAttribute("name", p[0]), new XAttribute("version", p[1]), new XAttribute("publisher", p[2])))),
                new XElement("drives", DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == DriveType.Fixed).Select(d =>
                    new XElement("drive", new XAttribute("name", d.Name), new XAttribute("fs_type", d.DriveFormat),
                        new XAttribute("total_space", d.TotalSize / (1024 * 1024)), new XAttribute("free_space", d.AvailableFreeSpace / (1024 * 1024))))),
                new XElement("processors", Enumerable.Range(0, Environment.ProcessorCount).Select(i =>
                    new XElement("processor", new XAttribute("vendor", ThisMachine.CpuInfo("vendor_id")), new XAttribute("model", ThisMachine.CpuInfo("model name")),
                        new XAttribute("speed", ThisMachine.CpuInfo("cpu MHz").Split('.')[0])))),
                new XElement("DisplayAdapters"),
                new XElement("HardwareDevices"),
                new XElement("StorageDevices"),
                new XElement("Tables", tables.Select(t => new XElement("Table", new XAttribute("Name", t)))));
            return new XElement("Data",
                new XElement("ProductVersion", typeof(AgentOperations).Assembly.GetName().Version.ToString()),
                new XElement("Scan", new XAttribute("profile", profile), new XElement("hosts", host))).ToString();
        }

        private byte[] CollectLogs()
        {
            string text;
            lock (logLines)
            {
                text = string.Join(Environment.NewLine, logLines);
            }
            return GZip.Compress(Encoding.UTF8.GetBytes(text));
        }

        private byte[] Quarantine(IntegratorAntivirus.QuarantineParams parameters)
        {
            var items = new IntegratorAntivirus.AddedListItems();
            if (parameters.operation != IntegratorAntivirus.QuarantineParams.Operation.Delete)
            {
                items.addedlistitem.Add(new IntegratorAntivirus.AddedListItems.AddedListItem()
                {
                    id = parameters.id,
                    listType = (IntegratorAntivirus.AddedListItems.ListType)parameters.listType,
                    storeTime = DateTime.UtcNow.ToFileTimeUtc(),
                    lastCheckDataBase = DateTime.UtcNow.ToFileTimeUtc(),
                    fileTitle = parameters.id,
                    description = parameters.operation.ToString()
                });
            }
            return ProtoBufDataSerializer.Serialize(items);
        }

        /// <summary>
        /// Accepts the notice and then fetches the new settings from the server, as an agent does.
        /// </summary>
        private byte[] NewSettings(ushort service, ushort getSettingsMethod, byte communicationId, NewSettingsParameters parameters)
        {
            Task.Run(() =>
            {
                try
                {
                    byte[] request = service == EndPointSecurityService
                        ? ProtoBufDataSerializer.Serialize(new IntegratorEndPointSecurity.GetSettingsParameters()
                            { userName = Environment.UserName, domainName = Environment.UserDomainName, agentId = AgentId, agentKnownName = AgentName })
                        : ProtoBufDataSerializer.Serialize(new GetSettingsParameters() { type = parameters.settingsId, policyId = parameters.policyId });
                    HttpComm.Message answer = client.SendAgentRequest(communicationId, service, getSettingsMethod, AgentId, AgentName, request);
                    if (answer.flags == (int)MessageFlags.ExceptionMessageFlag)
                    {
                        client.WriteLog("settings request refused: " + Encoding.Unicode.GetString(answer.data ?? new byte[0]));
                        return;
                    }
                    var settings = ProtoBufDataSerializer.Deserialize<GetSettingsResult>(answer.data ?? new byte[0]);
                    lock (FetchedSettings) { FetchedSettings[service] = settings; }
                    client.WriteLog("settings of policy " + parameters.policyId + " fetched: " + (settings.settings == null ? 0 : settings.settings.Length) + " bytes");
                }
                catch (Exception ex)
                {
                    client.WriteLog("settings request failed: " + ex.Message);
                }
            });
            return Text(parameters.policyId);
        }
    }
}
