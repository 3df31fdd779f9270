// Stands in for what an agent and its concentrator send on their own: enrollment, the agent's settings and
// licence requests, antivirus infections and status, endpoint-control device plugs and logs; each made
// from what the stand-in is given (its settings, the files in the folders it watches, the endpoint-control
// policy it fetched).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AgentFramework;
using IntegratorController;

namespace StandInAgent
{
    public partial class AgentOperations
    {
        /// <summary>
        /// The antivirus test string: a file holding it in InfectionsFolder is reported as an infection
        /// </summary>
        public const string Eicar = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";

        /// <summary>
        /// The folder the antivirus watches
        /// </summary>
        public string InfectionsFolder { get; set; }

        /// <summary>
        /// The folder where a dropped file stands for a device plugged into the computer
        /// </summary>
        public string DevicesFolder { get; set; }

        /// <summary>
        /// Whether the agent sends its own reports once announced (on by default)
        /// </summary>
        public bool Reports { get; set; } = true;

        private readonly HashSet<string> reportedFiles = new HashSet<string>();

        /// <summary>
        /// Enrolls the concentrator with a user of the console (Enrollment, 8/1): the tenants the user may enroll into.
        /// </summary>
        public List<string> Enroll(string user, string password)
        {
            HttpComm.Message answer = client.SendRequest(0, 8, 1, ProtoBufDataSerializer.Serialize(new ControllerEnrollment.EnrollParameters() { userName = user, password = password }));
            if (answer.flags == (int)MessageFlags.ExceptionMessageFlag)
            {
                client.WriteLog("enrollment refused");
                return null;
            }
            var tenants = ProtoBufDataSerializer.Deserialize<ControllerEnrollment.TenantList>(answer.data ?? new byte[0]).tenants.Select(t => t.name).ToList();
            client.WriteLog("enrollment: tenants " + string.Join(",", tenants));
            return tenants;
        }

        /// <summary>
        /// What the agent asks once it runs: its settings (11/2), its antivirus and endpoint-control
        /// licences (11/3, 11/4), and its antivirus status (15/3); true when all were answered. Once the
        /// server has answered those, its endpoint-control policy (18/1) it fetches as on a new-settings notice.
        /// </summary>
        public bool ReportStart()
        {
            bool answered = true;
            HttpComm.Message settings = client.SendAgentRequest(0, MasterAgentService, 2, AgentId, AgentName, ProtoBufDataSerializer.Serialize(new GetSettingsParameters()));
            if (settings.flags != (int)MessageFlags.ExceptionMessageFlag)
            {
                lock (FetchedSettings) { FetchedSettings[MasterAgentService] = ProtoBufDataSerializer.Deserialize<GetSettingsResult>(settings.data ?? new byte[0]); }
            }
            answered &= settings.flags != (int)MessageFlags.ExceptionMessageFlag;
            var av = client.SendAgentRequest(0, MasterAgentService, 3, AgentId, AgentName, new byte[0]);
            var epc = client.SendAgentRequest(0, MasterAgentService, 4, AgentId, AgentName, new byte[0]);
            answered &= av.flags != (int)MessageFlags.ExceptionMessageFlag && epc.flags != (int)MessageFlags.ExceptionMessageFlag;
            if (answered)
            {
                client.WriteLog("antivirus licence valid: " + ProtoBufDataSerializer.Deserialize<Agent.AgentLicense<AntivirusLicense>>(av.data ?? new byte[0]).license?.valid
                    + ", endpoint-control licence valid: " + ProtoBufDataSerializer.Deserialize<Agent.AgentLicense<EndPointSecurityLicense>>(epc.data ?? new byte[0]).license?.valid);
                NewSettings(EndPointSecurityService, 1, (byte)3, new NewSettingsParameters());
            }
            var status = new SubagentStatus() { lastAVUpdateTime = DateTime.UtcNow.ToFileTimeUtc(), StatusChange = "DBUpdateComplete" };
            answered &= client.SendAgentRequest(2, AntivirusService, 3, AgentId, AgentName, ProtoBufDataSerializer.Serialize(status)).flags != (int)MessageFlags.ExceptionMessageFlag;
            client.WriteLog("settings, licences and antivirus status reported: " + answered);
            return answered;
        }

        /// <summary>
        /// Reports each new file of the watched folders: an infection (15/1) for a file holding the
        /// test string in InfectionsFolder, a device plugged (18/2) and its log (18/3) for a file in DevicesFolder.
        /// </summary>
        public void ReportFiles()
        {
            foreach (string file in NewFiles(InfectionsFolder).Where(f => File.ReadAllText(f).Contains(Eicar)))
            {
                var items = new IntegratorAntivirus.AddedListItems();
                items.addedlistitem.Add(new IntegratorAntivirus.AddedListItems.AddedListItem()
                {
                    id = Guid.NewGuid().ToString(),
                    listType = IntegratorAntivirus.AddedListItems.ListType.Quarantine,
                    storeTime = DateTime.UtcNow.ToFileTimeUtc(),
                    lastCheckDataBase = DateTime.UtcNow.ToFileTimeUtc(),
                    virusName = "EICAR-Test-File",
                    fileTitle = file,
                    restorePath = file,
                    description = "Infected file " + file,
                    user = Environment.UserName
                });
                client.SendAgentRequest(2, AntivirusService, 1, AgentId, AgentName, ProtoBufDataSerializer.Serialize(items));
                client.WriteLog("infection reported: " + file);
            }
            foreach (string file in NewFiles(DevicesFolder))
            {
                var entry = new IntegratorEndPointSecurity.AgentLogsEntry()
                {
                    computerName = AgentName,
                    messageTimestamp = DateTime.Now.ToOADate(),
                    messageType = IntegratorEndPointSecurity.AgentLogsEntry.MessageType.DeviceInserted,
                    destination = IntegratorEndPointSecurity.AgentLogsEntry.Destination.DatabaseAndAlerting,
                    userName = Environment.UserName,
                    devicePath = file,
                    applicationName = "",
                    deviceClassName = "USB",
                    deviceClassDescription = "Storage device",
                    categoryName = IntegratorEndPointSecurity.AgentLogsEntry.DeviceCategory.StorageDevices,
                    deviceDescription = Path.GetFileName(file),
                    connectivityPort = IntegratorEndPointSecurity.AgentLogsEntry.DevicePort.USB,
                    productVendorName = "",
                    productId = "",
                    productSerial = "",
                    productName = Path.GetFileName(file),
                    policyGuid = RuleFor(IntegratorEndPointSecurity.AgentLogsEntry.DeviceCategory.StorageDevices, IntegratorEndPointSecurity.AgentLogsEntry.DevicePort.USB)
                };
                client.SendAgentRequest(3, EndPointSecurityService, 2, AgentId, AgentName, ProtoBufDataSerializer.Serialize(entry));
                var logs = new IntegratorEndPointSecurity.AgentLogs();
                logs.entries.Add(entry);
                client.SendAgentRequest(3, EndPointSecurityService, 3, AgentId, AgentName, ProtoBufDataSerializer.Serialize(logs));
                client.WriteLog("device plugged: " + Path.GetFileName(file));
            }
        }

        /// <summary>
        /// The rule of the endpoint-control policy last fetched (18/1) that controls the device's category
        /// or port: the guid its _PolicySettings.xml names; empty where the agent was given none.
        /// </summary>
        private string RuleFor(IntegratorEndPointSecurity.AgentLogsEntry.DeviceCategory category, IntegratorEndPointSecurity.AgentLogsEntry.DevicePort port)
        {
            GetSettingsResult fetched;
            lock (FetchedSettings)
            {
                if (!FetchedSettings.TryGetValue(EndPointSecurityService, out fetched) || fetched.settings == null)
                {
                    return "";
                }
            }
            byte[] zipped = ProtoBufDataSerializer.Deserialize<IntegratorEndPointSecurity.EndPointSecuritySettings>(fetched.settings).zippedconfig;
            using (var zip = new ZipArchive(new MemoryStream(zipped)))
            using (Stream xml = zip.GetEntry("_PolicySettings.xml").Open())
            {
                XElement policy = XDocument.Load(xml).Root.Element("Policy");
                string categories = (string)policy.Element("ControlledDeviceCategories").Attribute("deviceCategory") ?? "";
                string ports = (string)policy.Element("ControlledPorts").Attribute("ports") ?? "";
                return categories.ElementAtOrDefault((int)category) == '1' || ports.ElementAtOrDefault((int)port) == '1' ? (string)policy.Attribute("guid") : "";
            }
        }

        private IEnumerable<string> NewFiles(string folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new string[0];
            }
            lock (reportedFiles)
            {
                return Directory.GetFiles(folder).OrderBy(f => f).Where(f => reportedFiles.Add(f)).ToList();
            }
        }
    }
}
