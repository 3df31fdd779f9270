/*
 * Turns configuration-service device records and agent system information into UI models, builds
 * downloadable agent install packages, and applies device edits for the signed-in user's active
 * tenant. Each Gateway.Communication singleton is obtained with
 * AuthenticationHelper.AutoAuthUserWithCurrContextActTen(). Tile views go from
 * GetDeviceTilesInfoModel through FixOSAndIpAddresses, the summary GetModel and
 * UpdateDeviceInfoModelWithDevices. The device card goes through the detailed GetModel and
 * GetOverviewModel. Most writes read the whole CSDevices collection, change it, and assign it back
 * inside CallActionSynchronized or CallFunctionSynchronized, so a named remote lock surrounds the
 * read-modify-write. Most of those writes first check a PermissionsHelper rule on the device's
 * parent group and throw UIInternalException with a resource key when the check fails.
 */
namespace LANDETRO.SEP.UI.Helpers
{
    #region

    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using AgentCommunicationSettings = LANDETRO.SEP.Core.ControllerManager.Base.AgentCommunicationSettings;
    using DeviceType = LANDETRO.SEP.Core.ConfigurationService.Base.DeviceType;
    using LANDETRO.SEP.Store.Base.Data;
    using LANDETRO.SEP.UI.Helpers.Exceptions;
    using LANDETRO.SEP.UI.Helpers.WebProfile;
    using LANDETRO.SEP.UI.Models;
    using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;
    using LANDETRO.SEP.UI.Models.Device;
    using LANDETRO.SEP.UI.Models.Group.Policies;
    using LANDETRO.SEP.UI.Models.Home.OperatingSystem;
    using LANDETRO.SEP.UI.Models.Home.Storage;
    using LANDETRO.SEP.UI.Resources;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using System.Web;
    using Entity = Core.ConfigurationService.Base.Entity;
    using TenantModel = Models.TenantModel;
    #endregion

    /// <summary>
    /// A static helper: every member is static, and the class keeps no mutable state of its own,
    /// only the constants below and remote singletons fetched on each call.
    /// </summary>
    public class DevicesHelper : HelperBase
    {
        /// <summary>
        /// Category string passed with each LogInfo and LogError call in this class.
        /// </summary>
        private const string CAT = "DevicesHelper";
        /// <summary>
        /// Compared with each logical disk's DriveType in GetStorageCapacity. Disks of any other
        /// type are left out of the capacity list, but they can still supply the system drive
        /// figures.
        /// </summary>
        private const int DriveTypeStorageCapacityAware = 3; // Local disk, with storage information
        /// <summary>
        /// Joins processor names in GetAllProcessors; for two CPUs named A and B the result is "A,
        /// B".
        /// </summary>
        private const string ProcessorSeparator = ", ";

        /// <summary>
        /// Maps the configuration-service device type to the UI enum. Any value other than the
        /// three named cases falls back to Workstation, so an unrecognised type is shown as a
        /// workstation instead of failing.
        /// </summary>
        public static DeviceTypeModel Convert(DeviceType typeCs)
        {
            switch (typeCs)
            {
                case DeviceType.Workstation:
                    return DeviceTypeModel.Workstation;
                case DeviceType.Server:
                    return DeviceTypeModel.Server;
                case DeviceType.NotServerOS:
                    return DeviceTypeModel.NotServerOS;
                default:
                    return DeviceTypeModel.Workstation;
            }
        }

        /// <summary>
        /// Maps agent health to the tile badge: Disconnected becomes Offline and CommunicationError
        /// becomes Unreachable. Every status not listed, including ones added to the enum later,
        /// becomes Unknown.
        /// </summary>
        public static VisualAgentStatusModel Convert(AgentStatus typeCs)
        {
            switch (typeCs)
            {
                case AgentStatus.Healthy:
                    return VisualAgentStatusModel.Healthy;
                case AgentStatus.Disconnected:
                    return VisualAgentStatusModel.Offline;
                case AgentStatus.MissingServices:
                    return VisualAgentStatusModel.MissingServices;
                case AgentStatus.CommunicationError:
                    return VisualAgentStatusModel.Unreachable;
                default:
                    return VisualAgentStatusModel.Unknown;
            }
        }

        /// <summary>
        /// Placeholder used by HandleNA. Some methods below write the same literal directly, so
        /// changing the text here does not change those places.
        /// </summary>
        public static string GetNA()
        {
            return "N/A";
        }

        /// <summary>
        /// Returns GetNA() for null, empty or whitespace-only input and returns the input unchanged
        /// otherwise. So "  " becomes "N/A", but " x " keeps its spaces.
        /// </summary>
        public static string HandleNA(string str)
        {
            if (String.IsNullOrWhiteSpace(str))
            {
                return GetNA();
            }
            return str;
        }

        /// <summary>
        /// Builds a zip holding Install.cmd and the agent MSI and returns the zip's path. The
        /// installer comes from the controller when it answers with a complete payload, otherwise
        /// from the agents repository. The command line is built from the controller's
        /// communication settings. FileMode.Create overwrites an earlier zip for the same
        /// controller, and each call writes a new AGENTID.
        /// </summary>
        public static string Download(string controllerId, string installationDir, string packageDir)
        {
            // Physical root of the running web application, passed to AgentsRepository.
            // HttpContext.Current is only set during a request, so this method needs a live
            // request context.
            string UIHelpersDir = HttpContext.Current.Request.PhysicalApplicationPath;

            string agentInstallerName;
            string currentAgentInstallerPath = String.Empty;
            // Example: packageDir "D:\pkg" and controllerId "c1" give "D:\pkg\c1.zip".
            string filePath = System.IO.Path.Combine(packageDir, controllerId + ".zip");

            // One authenticated controller-manager proxy serves both the installer request and the
            // communication-settings request below.
            var remoteControllerManager = Gateway.Communication.RemoteControllerManager.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());

            using (var mFd = new FileDownloader())
            {
                // The repository is used only inside this block. Its installer name sets the file
                // name inside the zip and in Install.cmd, and GetMainAgent supplies the fallback
                // installer.
                var agentsRepository = new AgentsRepository(new AgentsRepositorySettings(), mFd, new AgentsVersions(), UIHelpersDir);
                agentInstallerName = agentsRepository.AgentInstallerName;

                #region Retrieve the current agent for the Controller

                try
                {
                    var response = remoteControllerManager.GetAgentInstaller(controllerId);
                    // The payload is accepted only when data is present and its length equals the
                    // size the controller reports. A truncated or missing answer leaves the path
                    // empty, so the repository fallback runs.
                    if (response != null && response.InstallerData != null && response.InstallerData.Length == response.InstallerSize)
                    {
                        // A random GUID file name in the temp folder keeps concurrent downloads
                        // from writing to the same file.
                        currentAgentInstallerPath = Path.GetTempPath() + Guid.NewGuid() + ".msi";

                        // A new MemoryStream starts at position 0, so the copy in SaveFileStream
                        // writes the whole byte array.
                        SaveFileStream(currentAgentInstallerPath, new MemoryStream(response.InstallerData));

                        LogInfo("Downloaded AgentInstaller from Controller", CAT);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including one thrown while saving the temp file, resets the
                    // path and is logged at info level. The request then continues with the
                    // repository copy instead of failing.
                    currentAgentInstallerPath = string.Empty;

                    LogInfo("Download AgentInstaller from Controller exception: {0}", CAT, ex.Message);
                }

                // Reached when the controller had no usable installer or the call threw.
                if (string.IsNullOrEmpty(currentAgentInstallerPath))
                {
                    currentAgentInstallerPath = agentsRepository.GetMainAgent();

                    LogInfo("Downloaded AgentInstaller from CDN", CAT);
                }

                #endregion
            }

            // Fetched outside the downloader block and not wrapped in a try, so an exception here
            // propagates to the caller, unlike the installer request.
            var acs = remoteControllerManager.GetAgentCommunicationSettings(controllerId);

            // The ZipArchive is disposed before the FileStream, so the archive finishes writing
            // its central directory before the file is closed.
            using (FileStream zipToOpen = new FileStream(filePath, FileMode.Create))
            using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create))
            {
                // The entry holds a single msiexec command line.
                var readmeEntry = archive.CreateEntry("Install.cmd");

                using (var writer = new StreamWriter(readmeEntry.Open()))
                {
                    // /i installs the named package and /qb shows a basic UI. The package is
                    // referenced by bare name, so the command expects the MSI in the current
                    // directory, which is where the archive stores it below.
                    var parameters = String.Format("msiexec.exe /i {0} /qb", agentInstallerName);
                    // Format B wraps the GUID in braces, for example
                    // {0f8fad5b-d9cb-469f-a165-70867728950e}. A new id is generated for every
                    // package, so two downloads give agents different ids.
                    parameters += String.Format(" AGENTID=\"{0}\"", Guid.NewGuid().ToString("B"));

                    // Each formatter returns either an empty string or properties that start with
                    // a space, so they simply append. A result looks like msiexec.exe /i name.msi
                    // /qb AGENTID="{...}" SERVERADDRESS="host" PROXYADDRESS="proxy:8080".
                    parameters += FormatServerParameters(acs);
                    parameters += FormatProxyParameters(acs);
                    parameters += FormatUpdateProxyParameters(acs);

                    writer.WriteLine(parameters);
                }

                // Stored under the repository's installer name, not the temp file's GUID name, so
                // it matches the name written in Install.cmd.
                archive.CreateEntryFromFile(currentAgentInstallerPath, agentInstallerName);
            }
            return filePath;
        }

        /// <summary>
        /// Writes the stream to filePath, replacing any existing file. The stream is copied from
        /// its current position, and Dispose releases the file handle after the copy.
        /// </summary>
        private static void SaveFileStream(string filePath, Stream stream)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                stream.CopyTo(fileStream);
                fileStream.Dispose();
            }
            catch (Exception exception)
            {
                // Any I/O error goes back to the caller; in Download, that caller's catch turns it
                // into the repository fallback.
                throw exception;
            }
        }

        /// <summary>
        /// Prepares a value for a quoted property in Install.cmd. Doubling % stops cmd from
        /// expanding %name% as an environment variable in a batch file, and doubling " keeps a
        /// quote inside a quoted msiexec property value. Example: p"a%1 becomes p""a%%1. Null
        /// passes through, and String.Format prints it as empty.
        /// </summary>
        private static string EscapeInstallerValue(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("%", "%%").Replace("\"", "\"\"");
        }

        private static string FormatServerParameters(AgentCommunicationSettings acs)
        {
            // SERVERADDRESS is always written, even when the address is null or empty, which gives
            // SERVERADDRESS="". The other server properties appear only when set.
            var parameters = String.Format(" SERVERADDRESS=\"{0}\"", EscapeInstallerValue(acs.ServerAddress));
            if (!string.IsNullOrEmpty(acs.ServerAddressesList))
            {
                parameters += String.Format(" SERVERADDRESSESLIST=\"{0}\"", EscapeInstallerValue(acs.ServerAddressesList));
            }

            if (!String.IsNullOrEmpty(acs.ServerUser))
            {
                // The password is passed through Security.Encrypt before escaping, so the
                // installer receives that method's output, not the value as stored in the
                // settings.
                parameters += String.Format(" SERVERUSER=\"{0}\" SERVERPASSWORD=\"{1}\"", EscapeInstallerValue(acs.ServerUser), EscapeInstallerValue(Security.Encrypt(acs.ServerPassword)));
            }

            // Only a true value emits the property; false leaves it out entirely.
            if (acs.ValidateCertificate)
            {
                parameters += " VALIDATECERTIFICATE=\"true\"";
            }

            return parameters;
        }

        /// <summary>
        /// Proxy properties are emitted only when ProxyAddress is set, so a proxy user without an
        /// address is dropped. An address of proxy:8080 with no user gives just
        /// PROXYADDRESS="proxy:8080".
        /// </summary>
        private static string FormatProxyParameters(AgentCommunicationSettings acs)
        {
            var parameters = String.Empty;
            if (!String.IsNullOrEmpty(acs.ProxyAddress))
            {
                parameters += String.Format(" PROXYADDRESS=\"{0}\"", EscapeInstallerValue(acs.ProxyAddress));
                if (!String.IsNullOrEmpty(acs.ProxyUser))
                {
                    parameters += String.Format(" PROXYUSER=\"{0}\" PROXYPASSWORD=\"{1}\"", EscapeInstallerValue(acs.ProxyUser),
                                                EscapeInstallerValue(Security.Encrypt(acs.ProxyPassword)));
                }
            }

            return parameters;
        }

        /// <summary>
        /// Unlike the normal proxy, the update proxy may be a single address, a list, or both.
        /// Credentials are written when either of the two is present, so a list plus a user gives
        /// UPDATEPROXYADDRESSESLIST, UPDATEPROXYUSER and UPDATEPROXYPASSWORD.
        /// </summary>
        private static string FormatUpdateProxyParameters(AgentCommunicationSettings acs)
        {
            var parameters = string.Empty;
            var hasUpdateProxyAddress = !string.IsNullOrEmpty(acs.UpdateProxyAddress);
            var hasUpdateProxyAddressesList = !string.IsNullOrEmpty(acs.UpdateProxyAddressesList);
            var hasUpdateProxyUsername = !string.IsNullOrEmpty(acs.UpdateProxyUser);

            if (hasUpdateProxyAddress)
            {
                parameters += String.Format(" UPDATEPROXYADDRESS=\"{0}\"", EscapeInstallerValue(acs.UpdateProxyAddress));
            }

            if (hasUpdateProxyAddressesList)
            {
                parameters += String.Format(" UPDATEPROXYADDRESSESLIST=\"{0}\"", EscapeInstallerValue(acs.UpdateProxyAddressesList));
            }

            if ((hasUpdateProxyAddress || hasUpdateProxyAddressesList) && hasUpdateProxyUsername)
            {
                parameters += String.Format(" UPDATEPROXYUSER=\"{0}\" UPDATEPROXYPASSWORD=\"{1}\"", EscapeInstallerValue(acs.UpdateProxyUser), EscapeInstallerValue(Security.Encrypt(acs.UpdateProxyPassword)));
            }

            return parameters;
        }

        /// <summary>
        /// Builds the full device-card model for one device, or returns null when csDevice is null.
        /// OS is shown as "OS (version)" only when both parts are non-blank, for example "Windows
        /// 10 (10.0.19045)", and as "N/A" when either is missing. Building OverviewTab makes a
        /// remote system-info call for this device.
        /// </summary>
        public static DeviceModel GetModel(Device csDevice, string groupName)
        {
            if (csDevice != null)
            {
                // A null description shows a fixed placeholder text, while an empty string stays
                // empty.
                var deviceModel = new DeviceModel
                                  {
                                      Guid = csDevice.Guid,
                                      Type = Convert(csDevice.DeviceType),
                                      Name = csDevice.FriendlyName,
                                      IP = HandleNA(csDevice.IpAddress),
                                      Description = csDevice.Description == null ? "Description goes here" : csDevice.Description,
                                      LastSeen = csDevice.UtcDiscoveryTime.ToLocalTime(),
                                      LastLogon = csDevice.LastLogon.ToLocalTime(),
                                      Group = groupName,
                                      GroupGuid = csDevice.ParentGuid,
                                      OS =
                                          String.IsNullOrWhiteSpace(csDevice.OS) || String.IsNullOrWhiteSpace(csDevice.OsVersion)
                                              ? "N/A"
                                              : String.Format("{0} ({1})", csDevice.OS, csDevice.OsVersion),
                                      VisualAgentStatus = Convert(csDevice.AgentStatus),
                                      OverviewTab = GetOverviewModel(csDevice)
                                  };
                return deviceModel;
            }
            return null;
        }

        /// <summary>
        /// Averages are per device: TotalStorageSize 1000, TotalFreeSpace 400 and 4 devices give
        /// AverageUsedSpace 150 and AverageStorageSize 250. A null answer leaves the model
        /// untouched. Zero devices fills only the low-storage count, and the averages keep their
        /// model defaults.
        /// </summary>
        public static StorageStatisticsModel GetStorageStatistics()
        {
            var result = new StorageStatisticsModel();
            var storageStatistics =
                Gateway.Communication.RemoteAgentSystemInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetStorageStatistics(AuthenticationHelper.ActiveTenant);

            if (storageStatistics != null)
            {
                result.DevicesWithLowStorage = storageStatistics.DevicesWithLowStorage;

                if (storageStatistics.TotalDevices > 0)
                {
                    result.AverageUsedSpace = (storageStatistics.TotalStorageSize - storageStatistics.TotalFreeSpace) / storageStatistics.TotalDevices;
                    result.AverageStorageSize = storageStatistics.TotalStorageSize / storageStatistics.TotalDevices;
                }
            }

            return result;
        }

        /// <summary>
        /// Buckets the tenant's OS captions into fixed counters using case-insensitive substring
        /// tests. Order matters: the R2 tests must come before the plain 2008 and 2012 tests,
        /// because an R2 caption also contains the year. Each caption adds to the first matching
        /// bucket only, and captions that match none are not counted.
        /// </summary>
        public static OperatingSystemTileModel GetOsDistribution()
        {
            var result = new OperatingSystemTileModel();

            var osDistribution =
                Gateway.Communication.RemoteAgentSystemInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetOsDistribution(AuthenticationHelper.ActiveTenant);

            if (osDistribution != null)
            {
                foreach (var entry in osDistribution)
                {
                    // Example: "Microsoft Windows Server 2008 R2 Standard" is lower-cased, fails
                    // the client and 2003 tests, and matches "2008" plus "r2", so it counts toward
                    // TotalWin2008R2. "Microsoft Windows 8.1 Pro" contains "windows 8" and counts
                    // as Windows 8.
                    var entryCaption = entry.Key.ToLowerInvariant();
                    if (entryCaption.Contains("windows 8"))
                    {
                        result.TotalWin8 += entry.Value;
                    }
                    else if (entryCaption.Contains("windows 10"))
                    {
                        result.TotalWin10 += entry.Value;
                    }
                    else if (entryCaption.Contains("windows 7"))
                    {
                        result.TotalWin7 += entry.Value;
                    }
                    else if (entryCaption.Contains("vista"))
                    {
                        result.TotalWinVista += entry.Value;
                    }
                    else if (entryCaption.Contains("xp"))
                    {
                        result.TotalWinXp += entry.Value;
                    }
                    else if (entryCaption.Contains("2003"))
                    {
                        result.TotalWin2003 += entry.Value;
                    }
                    else if (entryCaption.Contains("2008") && entryCaption.Contains("r2"))
                    {
                        result.TotalWin2008R2 += entry.Value;
                    }
                    else if (entryCaption.Contains("2008"))
                    {
                        result.TotalWin2008 += entry.Value;
                    }
                    else if (entryCaption.Contains("2012") && entryCaption.Contains("r2"))
                    {
                        result.TotalWin2012R2 += entry.Value;
                    }
                    else if (entryCaption.Contains("2012"))
                    {
                        result.TotalWin2012 += entry.Value;
                    }
                    else if (entryCaption.Contains("2016"))
                    {
                        result.TotalWin2016 += entry.Value;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes the remote count pair for the active tenant through unchanged.
        /// </summary>
        public static Tuple<int, int> GetNetworkConfigurationsCount()
        {
            return Gateway.Communication.RemoteAgentSystemInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetManagedNetworkConfigCount(AuthenticationHelper.ActiveTenant);
        }

        /// <summary>
        /// Builds the overview tab from two sources. The stored device record supplies the starting
        /// OS, the user name and the notes. The agent's system info, looked up by FriendlyName,
        /// overrides OS and fills the hardware fields when it exists. If no system info comes back,
        /// only OS, Username and Notes are set.
        /// </summary>
        public static DeviceCardOverviewTabModel GetOverviewModel(Device csDevice)
        {
            var agentSysInfo =
                Gateway.Communication.RemoteAgentSystemInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAgentSystemInfo(csDevice.FriendlyName);
            var overview = new DeviceCardOverviewTabModel();
            // Starting value. It is replaced below only by a non-blank agent OS caption, so a
            // blank caption keeps it.
            overview.OS = HandleNA(csDevice.OS);

            if (agentSysInfo != null)
            {
                if (agentSysInfo.Bios != null)
                {
                    overview.Bios = HandleNA(agentSysInfo.Bios.Manufacturer);
                    // DateTime.MinValue marks an unknown BIOS date, so views must treat it as
                    // absent rather than as a real date.
                    overview.BiosReleaseDate = !agentSysInfo.Bios.ReleaseDate.HasValue ? DateTime.MinValue : agentSysInfo.Bios.ReleaseDate.Value;
                }
                if (agentSysInfo.OperatingSystem != null)
                {
                    if (!string.IsNullOrWhiteSpace(agentSysInfo.OperatingSystem.Caption))
                    {
                        overview.OS = agentSysInfo.OperatingSystem.Caption;
                    }
                    overview.BuildNo = HandleNA(agentSysInfo.OperatingSystem.BuildNumber);
                }
                if (agentSysInfo.PhysicalMemory != null)
                {
                    // One entry per memory module, in the order the agent reported them. A module
                    // with unknown capacity becomes 0, so the list length still equals the module
                    // count: two 8 GB modules and one unknown give three entries.
                    overview.RAM = agentSysInfo.PhysicalMemory.Select(memory =>
                         {
                             if (memory.Capacity == null)
                             {
                                 return 0;
                             }
                             return (long)memory.Capacity;
                         }).ToList();
                }

                long freeSpace;
                long usedSpace;
                // The list gets local disks only, while the two out values describe the system
                // drive whatever its type.
                overview.StorageCapacity = GetStorageCapacity(agentSysInfo, out freeSpace, out usedSpace);
                overview.SystemDriveFreeSpace = freeSpace;
                overview.SystemDriveUsedSpace = usedSpace;

                if (agentSysInfo.OperatingSystem != null)
                {
                    overview.SystemDrive = agentSysInfo.OperatingSystem.SystemDrive;
                }
                overview.NetworkCards = GetNetworkCardsInfoModels(agentSysInfo);
                overview.Processor = GetAllProcessors(agentSysInfo);
                overview.Architecture = GetArchitecture(agentSysInfo);
            }
            overview.Username = csDevice.UserName;
            overview.Notes = csDevice.Notes;
            return overview;
        }

        /// <summary>
        /// Scans the logical disks once and does two independent jobs per disk. If the disk's name
        /// equals the OS system drive ignoring case ("C:" against "c:"), it sets the out figures.
        /// If its DriveType is 3, it adds a list entry. C: with Size 500 and FreeSpace 200 gives
        /// free 200 and used 300. A null disk list leaves both outs at 0 and returns an empty list.
        /// </summary>
        private static List<DeviceLogicalDiskInfoModel> GetStorageCapacity(AgentSystemInfo agentSysInfo, out long systemDriveFreeSpace, out long systemDriveUsedSpace)
        {
            systemDriveFreeSpace = 0;
            systemDriveUsedSpace = 0;

            var deviceStorageList = new List<DeviceLogicalDiskInfoModel>();

            if (agentSysInfo.LogicalDisk != null)
            {
                foreach (var ld in agentSysInfo.LogicalDisk)
                {
                    if (ld.Name.Equals(agentSysInfo.OperatingSystem.SystemDrive, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Both sizes are needed to derive used space. If either is missing, the
                        // system drive reports zero for both rather than a partial figure.
                        if (ld.Size != null && ld.FreeSpace != null)
                        {
                            systemDriveFreeSpace = ld.FreeSpace.Value;
                            systemDriveUsedSpace = ld.Size.Value - ld.FreeSpace.Value;
                        }
                        else
                        {
                            systemDriveFreeSpace = 0;
                            systemDriveUsedSpace = 0;
                        }
                    }

                    if (ld.DriveType != null && ld.DriveType.Value == DriveTypeStorageCapacityAware)
                    {
                        // A missing size or free space is stored as 0, so a disk with unknown size
                        // still appears in the list.
                        deviceStorageList.Add(new DeviceLogicalDiskInfoModel()
                                              {
                                                  Name = ld.Name,
                                                  Size = ld.Size == null ? 0 : ld.Size.Value,
                                                  Free = ld.FreeSpace == null ? 0 : ld.FreeSpace.Value,
                                              });
                    }
                }
            }

            return deviceStorageList;
        }

        /// <summary>
        /// Combines the OS architecture string with the first processor's address width. A width of
        /// 32 gives "32-bit" and any other width gives "64-bit", for example "64-bit OS on 64-bit
        /// CPU". No processors or no width gives just "&lt;arch&gt; OS", and a null processor list
        /// gives an empty string.
        /// </summary>
        private static string GetArchitecture(AgentSystemInfo agentSysInfo)
        {
            if (agentSysInfo.Processors != null)
            {
                if (agentSysInfo.Processors.Count > 0)
                {
                    if (agentSysInfo.Processors[0].AddressWidth != null)
                    {
                        var is32Bit = (agentSysInfo.Processors[0].AddressWidth == 32);
                        return String.Format("{0} OS on {1} CPU", agentSysInfo.OperatingSystem.OSArchitecture, is32Bit ? "32-bit" : "64-bit");
                    }
                }

                return String.Format("{0} OS", agentSysInfo.OperatingSystem.OSArchitecture);
            }
            return String.Empty;
        }

        /// <summary>
        /// Concatenates every processor's name in reported order, so a two-socket machine lists the
        /// same name twice. With no processors the result is empty.
        /// </summary>
        private static string GetAllProcessors(AgentSystemInfo agentSysInfo)
        {
            var sb = new StringBuilder();
            if (agentSysInfo.Processors != null)
            {
                foreach (var processor in agentSysInfo.Processors)
                {
                    // The separator goes before every name except the first, which avoids a
                    // trailing ", ".
                    if (sb.Length > 0)
                    {
                        sb.Append(ProcessorSeparator);
                    }
                    sb.Append(processor.Name);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds one card model per adapter configuration that has a MAC address, keeping adapter
        /// order. The card's IPAddress list holds every address value unfiltered, unlike
        /// ExtractIPAddress.
        /// </summary>
        private static List<DeviceNetworkCardInfoModel> GetNetworkCardsInfoModels(AgentSystemInfo agentSysInfo)
        {
            var deviceNetworkCards = new List<DeviceNetworkCardInfoModel>();
            if (agentSysInfo.NetworkAdapterConfiguration != null)
            {
                foreach (var nc in agentSysInfo.NetworkAdapterConfiguration)
                {
                    // Only add the interfaces which have a mac address
                    if (!string.IsNullOrEmpty(nc.MacAddress))
                    {
                        deviceNetworkCards.Add(new DeviceNetworkCardInfoModel()
                                               {
                                                   Description = nc.Description,
                                                   MacAddress = nc.MacAddress,
                                                   IPAddress = nc.IpAddress.Select(x => x.Value).ToList()
                                               });
                    }
                }
            }
            return deviceNetworkCards;
        }

        /// <summary>
        /// Maps the four known services one to one; any other Service value is reported as
        /// PatchManagement.
        /// </summary>
        public static ServiceTypeModel ConvertCSSvc(Service svr)
        {
            switch (svr)
            {
                case Service.AntiVirus:
                    return ServiceTypeModel.AntiVirus;
                case Service.PatchManagement:
                    return ServiceTypeModel.PatchManagement;
                case Service.PeerToPeer:
                    return ServiceTypeModel.PeerToPeer;
                case Service.RemoteControl:
                    return ServiceTypeModel.RemoteControl;
                default:
                    return ServiceTypeModel.PatchManagement;
            }
        }

        /// <summary>
        /// Derives one service's badge from three inputs with a fixed priority: disabled beats
        /// everything, then unlicensed, then the subagent status. Examples: (Healthy, false, true)
        /// gives Disabled; (Healthy, true, false) gives NotLicensed; (CommunicationError, true,
        /// true) gives Alert; (Disconnected, true, true) gives Unknown.
        /// </summary>
        public static ServiceStatusTypeModel Convert(AgentStatus agentStatus, bool enabled, bool IsLicensed)
        {
            ServiceStatusTypeModel newStatus = ServiceStatusTypeModel.Disabled;
            if (enabled)
            {
                if (IsLicensed)
                {
                    switch (agentStatus)
                    {
                        case AgentStatus.Healthy:
                            newStatus = ServiceStatusTypeModel.Ok;
                            break;
                        case AgentStatus.MissingServices:
                        case AgentStatus.CommunicationError:
                            newStatus = ServiceStatusTypeModel.Alert;
                            break;
                        default:
                            newStatus = ServiceStatusTypeModel.Unknown;
                            break;
                    }
                }
                else
                {
                    newStatus = ServiceStatusTypeModel.NotLicensed;
                }

            }
            else
            {
                newStatus = ServiceStatusTypeModel.Disabled;
            }

            return newStatus;
        }

        private static bool IsServiceEnabledForGroup(string groupGuid, Service service)
        {
            var grpPolicy = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.FindGroupPolicyRelation(groupGuid, service);
            // A group with no policy relation for the service counts as disabled.
            return grpPolicy != null && grpPolicy.Enabled;
        }

        /// <summary>
        /// Builds the compact tile model for one device, or returns null for a null device.
        /// servicesEnabledStates is read with the dictionary indexer, which throws for a missing
        /// key. It therefore needs an entry for each of the four services handled below;
        /// GetDeviceTilesInfoModel fills one for every enum value.
        /// </summary>
        public static DeviceSummaryModel GetModel(Device csDevice, Dictionary<Service, bool> servicesEnabledStates)
        {
            if (csDevice != null)
            {
                LogInfo("+++GetModel() FriendlyName: {0}", CAT, csDevice.FriendlyName);

                var newDevice = new DeviceSummaryModel
                                {
                                    Guid = csDevice.Guid,
                                    Type = Convert(csDevice.DeviceType),
                                    Name = csDevice.FriendlyName
                                };

                // These two write "N/A" directly instead of calling HandleNA; the result is the
                // same for null, empty or blank input.
                newDevice.IP                = String.IsNullOrWhiteSpace(csDevice.IpAddress) ? "N/A" : csDevice.IpAddress;
                newDevice.OS                = String.IsNullOrWhiteSpace(csDevice.OS) ? "N/A" : csDevice.OS;
                newDevice.VisualAgentStatus = Convert(csDevice.AgentStatus);

                newDevice.ServiceStats = new List<DeviceServiceStatusModel>();
                newDevice.Alias        = csDevice.Description;
                // Only the local date of the last discovery is kept, formatted with the current
                // culture's short date pattern.
                newDevice.LastSeenStr  = csDevice.UtcDiscoveryTime.ToLocalTime().ToShortDateString();

                // Devices still in the unclassified group are shown as UnManaged whatever their
                // agent reports. This group id comparison ignores case.
                if (csDevice.ParentGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase))
                {
                    newDevice.VisualAgentStatus = VisualAgentStatusModel.UnManaged;
                }

                // Only the four listed services produce a status entry; the switch skips any other
                // service on the device.
                foreach (var cs in csDevice.ServiceStatuses)
                {
                    switch (cs.Service)
                    {
                        case Service.AntiVirus:
                        case Service.PatchManagement:
                        case Service.PeerToPeer:
                        case Service.RemoteControl:
                            // A service counts as enabled only when both the group policy and the
                            // device's own flag are on. So a device-level setting can switch a
                            // service off, but it cannot switch it on under a disabled group
                            // policy.
                            bool serviceEnabled = servicesEnabledStates[cs.Service] && cs.Enabled;
                            var newServiceStatus =
                                new DeviceServiceStatusModel
                                {
                                    ServiceNameType = ConvertCSSvc(cs.Service),
                                    ServiceAgentStatus = Convert(cs.SubagentStatus, serviceEnabled, cs.IsLicensed)
                                };
                            LogInfo("GetModel() Device: {0}, Service: {1}, SubagentStatus: {2}, serviceEnabled: {3}, IsLicensed: {4} => ServiceAgentStatus: {5}",
                                    CAT, csDevice.FriendlyName, cs.Service, cs.SubagentStatus, serviceEnabled, cs.IsLicensed, newServiceStatus.ServiceAgentStatus);
                            newDevice.ServiceStats.Add(newServiceStatus);

                            break;
                    }
                }

                LogInfo("---GetModel() FriendlyName: {0}", CAT, csDevice.FriendlyName);
                return newDevice;
            }
            return null;
        }

        /// <summary>
        /// Counts every device record, including those in the unclassified group, and returns 0
        /// when the collection or its list is missing.
        /// </summary>
        public static int GetDevicesCount()
        {
            CSDevices csDevices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            if (csDevices != null && csDevices.Devices != null)
            {
                return csDevices.Devices.Count;
            }
            return 0;
        }

        /// <summary>
        /// Lazily yields device names for each given group and its child groups, after filtering
        /// the group ids with groupGuidPredicate (all pass when it is null). Nothing runs until the
        /// result is enumerated, and each group id costs a separate GetDeviceTilesInfoModel call.
        /// Union removes repeats only within one group and its children, so a child reached from
        /// two given groups is visited twice. A null groupGuid yields nothing.
        /// </summary>
        public static IEnumerable<string> GetDevicesInGroups(IEnumerable<string> groupGuid, Func<string, bool> groupGuidPredicate = null)
        {
            if (groupGuidPredicate == null)
            {
                groupGuidPredicate = _ => true;
            }
            // For input [A], where A has children B and C, the ids are A, B, C before the
            // predicate is applied.
            var allGroups = (groupGuid ?? Enumerable.Empty<string>()).SelectMany(x => new[] { x }.Union(GroupsHelper.GetGroupChildrenGuids(x))).Where(groupGuidPredicate);
            foreach (var groupPolicy in allGroups)
            {
                var deviceInfoModel = GetDeviceTilesInfoModel(groupPolicy);
                foreach (var device in deviceInfoModel.DevicesTileInfo.Select(x => x.Name))
                {
                    yield return device;
                }
            }
        }

        /// <summary>
        /// Single-group overload that keeps every device in the group.
        /// </summary>
        public static DeviceTilesInfoModel GetDeviceTilesInfoModel(string grpGuid, bool? sortAscending = null)
        {
            return GetDeviceTilesInfoModel(new[] { grpGuid }, _ => true, sortAscending);
        }

        /// <summary>
        /// Filters on a case-insensitive substring of FriendlyName: "srv" matches "WEB-SRV01".
        /// deviceName must be non-null, because ToLower is called on it.
        /// </summary>
        public static DeviceTilesInfoModel GetDeviceTilesInfoModel(IEnumerable<string> groupGuids, string deviceName, bool? sortAscending = null)
        {
            deviceName = deviceName.ToLower();
            return GetDeviceTilesInfoModel(groupGuids, x => x.FriendlyName.ToLower().Contains(deviceName), sortAscending);
        }

        /// <summary>
        /// Collects tile models for the given groups into one model, in group order, with each
        /// group's devices sorted by FriendlyName. The sort direction comes from sortAscending when
        /// it is given, otherwise from the user's stored manage-device settings. If the device
        /// collection cannot be read, the model comes back with only its settings filled.
        /// </summary>
        internal static DeviceTilesInfoModel GetDeviceTilesInfoModel(IEnumerable<string> groupGuids, Predicate<Device> predicate, bool? sortAscending = null)
        {
            var deviceInfoModels = new DeviceTilesInfoModel { ManageDeviceUserSettings = ProfileBagHelper.GetManageDevUserSettings() };

            var sorting = sortAscending.HasValue ? sortAscending.Value : deviceInfoModels.ManageDeviceUserSettings.SortAscending.Value;
            CSDevices csDevices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            if (csDevices == null)
            {
                return deviceInfoModels;
            }
            foreach (var groupPolicy in groupGuids)
            {
                var devices = csDevices.GetDevicesForGroup(groupPolicy).ToList();

                if (devices.Any())
                {
                    // Devices in the unclassified group keep their stored OS and IP; devices in
                    // other groups are refreshed from agent system info first. This comparison is
                    // case-sensitive, unlike the one in the summary GetModel.
                    if (!groupPolicy.Equals(GroupsHelper.UnClassifiedGroupID))
                    {
                        FixOSAndIpAddresses(devices);
                    }
                    // Sorting happens before the predicate, and Where keeps order, so the filtered
                    // tiles stay sorted.
                    if (sorting)
                        devices = devices.OrderBy(x => x.FriendlyName).ToList();
                    else
                        devices = devices.OrderByDescending(x => x.FriendlyName).ToList();
                    // Service enablement is fetched once per group, with one remote policy lookup
                    // per Service value, and shared by all devices in that group.
                    var servicesEnabledStates = new Dictionary<Service, bool>();
                    foreach (Service serviceType in Enum.GetValues(typeof(Service)))
                    {
                        servicesEnabledStates.Add(serviceType, IsServiceEnabledForGroup(groupPolicy, serviceType));
                    }
                    var devs = devices.Where(device => predicate(device)).ToList();
                    UpdateDeviceInfoModelWithDevices(deviceInfoModels, devs, servicesEnabledStates);
                }
            }

            return deviceInfoModels;
        }

        /// <summary>
        /// Overwrites OS and IpAddress on the in-memory Device objects for display, using one
        /// batched system-info call for all names. Each info entry is matched to a device by host
        /// name, ignoring case, and entries with no match are ignored. The OS caption loses
        /// "Microsoft ", so "Microsoft Windows 10 Pro" shows as "Windows 10 Pro". This method does
        /// not assign CSDevices.
        /// </summary>
        private static void FixOSAndIpAddresses(List<Device> devices)
        {
            List<string> deviceNames = devices.Select(dev => dev.FriendlyName).ToList();
            var deviceAgentSysInfo = Gateway.Communication.RemoteAgentSystemInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAgentSystemInfo(deviceNames);
            if (deviceAgentSysInfo != null)
            {
                deviceAgentSysInfo.ForEach(agentInfoForDev =>
                                           {
                                               if (agentInfoForDev != null)
                                               {
                                                   // FirstOrDefault picks the first device when several
                                                   // share a host name.
                                                   var  deviceForAgent = devices.FirstOrDefault(dev => dev.FriendlyName.Equals(agentInfoForDev.HostName, StringComparison.InvariantCultureIgnoreCase));
                                                   if (deviceForAgent != null)
                                                   {
                                                       try
                                                       {
                                                           if (agentInfoForDev.OperatingSystem != null && !string.IsNullOrWhiteSpace(agentInfoForDev.OperatingSystem.Caption))
                                                           {
                                                               deviceForAgent.OS = agentInfoForDev.OperatingSystem.Caption.Replace("Microsoft ", string.Empty);
                                                           }
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                           LogError(ex, CAT, "Failed identifying IP for device in tile view from Agent Sys info");
                                                       }

                                                       // The stored address stays unchanged when no usable
                                                       // IPv4 address is found.
                                                       var ipForDevice = ExtractIPAddress(agentInfoForDev);
                                                       if (ipForDevice != null)
                                                       {
                                                           deviceForAgent.IpAddress = ipForDevice.Value;
                                                       }
                                                   }
                                               }
                                           });
            }
        }

        /// <summary>
        /// Appends one tile per device and keeps three aggregates: the distinct non-blank OS names,
        /// and per service a counter whose Total counts every device with that service and whose
        /// ServiceCounter counts the Unknown statuses. Three devices with PatchManagement statuses
        /// Unknown, Ok, Unknown give Total 3 and ServiceCounter 2. The aggregates build up across
        /// calls, so successive groups add to the same counters.
        /// </summary>
        private static void UpdateDeviceInfoModelWithDevices(DeviceTilesInfoModel deviceInfoModels, List<Device> devices, Dictionary<Service, bool> servicesEnabledStates)
        {
            foreach (var device in devices)
            {
                var newDevice = GetModel(device, servicesEnabledStates);
                deviceInfoModels.DevicesTileInfo.Add(newDevice);
                if (!deviceInfoModels.DevicesOperatingSystems.Contains(device.OS) && !String.IsNullOrWhiteSpace(device.OS))
                {
                    deviceInfoModels.DevicesOperatingSystems.Add(device.OS);
                }
                newDevice.ServiceStats.ForEach(serStatForDev =>
                                               {
                                                   ServiceStatusCounterModel ctrs = deviceInfoModels.ServiceCounters.FirstOrDefault(serCtr => serCtr.ServiceNameType == serStatForDev.ServiceNameType);

                                                   // The first sighting of a service creates its
                                                   // counter. Only an Unknown first status sets
                                                   // ServiceCounter to 1; otherwise the initializer
                                                   // leaves ServiceCounter unset.
                                                   if (ctrs == null && serStatForDev.ServiceAgentStatus == ServiceStatusTypeModel.Unknown)
                                                   {
                                                       deviceInfoModels.ServiceCounters.Add(new ServiceStatusCounterModel
                                                                                            {
                                                                                                ServiceCounter = 1,
                                                                                                ServiceNameType = serStatForDev.ServiceNameType,
                                                                                                Total = 1
                                                                                            });
                                                   }
                                                   else if (ctrs == null)
                                                   {
                                                       deviceInfoModels.ServiceCounters.Add(new ServiceStatusCounterModel
                                                                                            {
                                                                                                ServiceNameType = serStatForDev.ServiceNameType,
                                                                                                Total = 1
                                                                                            });
                                                   }
                                                   else if (serStatForDev.ServiceAgentStatus == ServiceStatusTypeModel.Unknown)
                                                   {
                                                       ctrs.ServiceCounter++;
                                                       ctrs.Total++;
                                                   }
                                                   else
                                                   {
                                                       ctrs.Total++;
                                                   }
                                               });

                // Orders the device's service entries by ServiceTypeModel enum order after
                // counting, so tiles list services the same way regardless of their order on the
                // device.
                newDevice.ServiceStats.Sort((x, y) => x.ServiceNameType.CompareTo(y.ServiceNameType));
            }
        }

        private static IpAddress ExtractIPAddress(AgentSystemInfo systemInfo)
        {
            try
            {
                if (systemInfo.NetworkAdapterConfiguration != null)
                {
                    for (int i = 0; i < systemInfo.NetworkAdapterConfiguration.Count; i++)
                    {
                        var netConfigModel = systemInfo.NetworkAdapterConfiguration[i];

                        if (netConfigModel != null && netConfigModel.IpAddress != null && netConfigModel.IpAddress.Count > 0)
                        {
                            for (int j = 0; j < netConfigModel.IpAddress.Count; j++)
                            {
                                var ipModel = netConfigModel.IpAddress[j];
                                if (ipModel != null && !String.IsNullOrWhiteSpace(ipModel.Value) && !ipModel.Value.Contains(":") && !ipModel.Value.StartsWith("127.") && !ipModel.Value.StartsWith("169."))
                                {
                                    return ipModel;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex, CAT, "Failed identifying IP for device in tile view from Agent Sys info");
            }
            return null;
        }

        /// <summary>
        /// Answers whether the device's parent group has the service enabled. It throws
        /// AccessDenied both when no device has that name and when the user may not view its group,
        /// so callers cannot tell the two cases apart.
        /// </summary>
        public static bool IsDeviceParentGroupEnabled(ServiceTypeModel serviceType, string deviceName)
        {
            Device dev = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices.FindDeviceByName(deviceName);
            if (dev != null && PermissionsHelper.IsUserAllowedToViewGroups(dev.ParentGuid))
            {
                return GroupsHelper.IsParentServiceEnabled(serviceType, dev.ParentGuid);
            }
            throw new UIInternalException("AccessDenied");
        }

        /// <summary>
        /// Loads the full card model and adds the tab permissions and controller details. It throws
        /// AccessDenied when the device is unknown or its group is hidden from the user. Controller
        /// address and host name stay unset when no controller matches ControllerGuid.
        /// </summary>
        public static DeviceModel GetDeviceInfo(string deviceName)
        {
            var remoteConfiguration = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            Device csDevice = remoteConfiguration.CSDevices.FindDeviceByName(deviceName);
            if (csDevice != null && PermissionsHelper.IsUserAllowedToViewGroups(csDevice.ParentGuid))
            {
                var deviceModel = GetModel(csDevice, GroupsHelper.GetGroupName(csDevice.ParentGuid));

                deviceModel.UserAllowedToViewAVTab = PermissionsHelper.IsUserAllowedToManageAV(csDevice.ParentGuid);
                deviceModel.UserAllowedToViewPatchTab = PermissionsHelper.IsUserAllowedToManagePM(csDevice.ParentGuid);
                deviceModel.UserAllowedToViewECTab = PermissionsHelper.IsUserAllowedToManageEC(csDevice.ParentGuid);

                var controller = remoteConfiguration.CSSettings.Settings.FindController(csDevice.ControllerGuid);
                if (controller != null)
                {
                    deviceModel.ControllerIPAddress = controller.IpAddress;
                    deviceModel.ControllerHostName = controller.HostName;
                }

                return deviceModel;
            }
            throw new UIInternalException("AccessDenied");
        }

        /// <summary>
        /// Counts what GetDevicesForGroup returns for this group id, or 0 when the collection is
        /// missing. This method does not add devices from child groups.
        /// </summary>
        public static int GetTotalDevicesInAGroup(string grpGuid)
        {
            CSDevices csDevices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            if (csDevices != null)
            {
                return csDevices.GetDevicesForGroup(grpGuid).Count();
            }
            return 0;
        }

        /// <summary>
        /// Resolves the device ids in the source group, then moves them through MoveDevicesToGroup.
        /// </summary>
        public static void MoveDevicesFromGrpToGrp(string fromGrpGuid, string toGrpGuid)
        {
            MoveDevicesToGroup(Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetDevicesGuidByGroup(fromGrpGuid).ToArray(), toGrpGuid);
            LicensingHelper.UpdateDeviceLicenseStatus();
        }

        /// <summary>
        /// Moves the devices in one remote call, then refreshes device license status.
        /// </summary>
        public static void MoveDevicesToGroup(string[] deviceGuids, string groupGuid)
        {
            Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).MoveDevicesFromGroupToGroup(deviceGuids, groupGuid);
            LicensingHelper.UpdateDeviceLicenseStatus();
        }

        #region Device actions

        /// <summary>
        /// Acquires a named remote lock and returns its id, which is needed to release it.
        /// </summary>
        private static long Lock(string context)
        {
            return Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).Lock(context);
        }

        private static void Unlock(long id, string context)
        {
            Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).Unlock(id, context);
        }

        /// <summary>
        /// Runs action while holding the named remote lock. lockId starts at -1, so when Lock
        /// itself throws, finally skips Unlock. An exception from action still releases the lock
        /// and then propagates. How calls exclude each other depends on the remote Lock for the
        /// given name.
        /// </summary>
        private static void CallActionSynchronized(string name, Action action)
        {
            long lockId = -1;
            try
            {
                lockId = Lock(name);
                action();
            }
            finally
            {
                if (lockId != -1)
                {
                    Unlock(lockId, name);
                }
            }
        }

        /// <summary>
        /// Same lock handling as CallActionSynchronized, but returns func's result; that value is
        /// computed before finally releases the lock.
        /// </summary>
        private static T CallFunctionSynchronized<T>(string name, Func<T> func)
        {
            long lockId = -1;
            try
            {
                lockId = Lock(name);
                return func();
            }
            finally
            {
                if (lockId != -1)
                {
                    Unlock(lockId, name);
                }
            }
        }

        /// <summary>
        /// Removes devices under the "DeleteDevices" lock, then refreshes license status. Devices
        /// in the unclassified group are deleted outright, which needs the move-any-devices
        /// permission. Devices in other groups are only moved to the unclassified group, which
        /// needs remove permission on their parent. A permission failure throws
        /// ParentDeviceGroupAccessDenied and skips both the CSDevices assignment and the license
        /// refresh.
        /// </summary>
        public static void DeleteDevices(string[] deviceGuids, bool deleteAllDevicesGrp)
        {
            CallActionSynchronized("DeleteDevices", () =>
            {
                CSDevices remoteDevices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                Device dev = null;

                if (deleteAllDevicesGrp)
                {
                    // In this mode the first array element carries a group id after one leading
                    // character, which Substring(1) drops; the other elements are not read.
                    var devices = remoteDevices.GetDevicesForGroup(deviceGuids[0].Substring(1)).ToList();
                    var devFirst = devices.FirstOrDefault();
                    // The permission decision uses the first device's parent, so it applies to the
                    // whole group.
                    if (devFirst.ParentGuid.Equals(GroupsHelper.UnClassifiedGroupID))
                    {
                        if (PermissionsHelper.IsUserAllowedToAnyMoveDevices())
                        {
                            remoteDevices.RemoveManyDevices(devices);
                        }
                        else
                        {
                            throw new UIInternalException("ParentDeviceGroupAccessDenied");
                        }
                    }
                    else
                    {
                        if (PermissionsHelper.IsUserAllowedToRemoveDevices(devFirst.ParentGuid))
                        {
                            remoteDevices.MoveDevicesBulk(devices, GroupsHelper.UnClassifiedGroupID);
                        }
                        else
                            throw new UIInternalException("ParentDeviceGroupAccessDenied");
                    }
                }
                else if (remoteDevices != null)
                {
                    for (int i = 0; i < deviceGuids.Length; i++)
                    {
                        // Ids are matched ignoring case, and ids with no matching device are
                        // skipped without error.
                        dev = remoteDevices.Devices.FirstOrDefault(d => d.Guid.Equals(deviceGuids[i], StringComparison.InvariantCultureIgnoreCase));
                        if (dev != null)
                        {
                            if (dev.ParentGuid.Equals(GroupsHelper.UnClassifiedGroupID))
                            {
                                if (PermissionsHelper.IsUserAllowedToAnyMoveDevices())
                                {
                                    remoteDevices.RemoveDevice(dev);
                                }
                                else
                                {
                                    throw new UIInternalException("ParentDeviceGroupAccessDenied");
                                }
                            }
                            else
                            {
                                if (PermissionsHelper.IsUserAllowedToRemoveDevices(dev.ParentGuid))
                                {
                                    dev.MoveToGroup(GroupsHelper.UnClassifiedGroupID);
                                }
                                else
                                {
                                    throw new UIInternalException("ParentDeviceGroupAccessDenied");
                                }
                            }
                        }
                    }
                }

                // Assigning the collection back publishes the removals and moves made on it above.
                Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = remoteDevices;
            });

            LicensingHelper.UpdateDeviceLicenseStatus();
        }

        #endregion

        #region Patch action

        /// <summary>
        /// Approves each encoded patch id on a set of devices under one lock. When deviceHostNames
        /// is null or empty, the host names come from the dashboard helper for each patch, filtered
        /// by status; otherwise the given names are used for every patch. DevicesCount adds the
        /// host count per patch, so 2 patches on hosts [a, b] give 4. If none of a patch's hosts
        /// allows patch management for the user, AccessDenied aborts the whole call, including the
        /// write-back for earlier patches.
        /// </summary>
        public static PatchActionResult ApprovePatchUpdatesForDevices(List<string> encodedPids, List<string> deviceHostNames, string language, PatchStatusModel status)
        {
            return CallFunctionSynchronized("ApprovePatchUpdatesForDevices", () =>
            {
                var result = new PatchActionResult();

                var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                encodedPids.ForEach(encodedPid =>
                {
                    PatchUpdateTableRowModel currentPatch = null;
                    List<string> patchHostNames = deviceHostNames;
                    if (deviceHostNames == null || deviceHostNames.Count == 0)
                    {
                        currentPatch = PatchManagementDashboardHelper.GetPatchByIdAndHostNames(PatchAction.Approve, encodedPid, language, status, out patchHostNames);
                        result.DevicesCount += patchHostNames.Count;
                    }
                    else
                    {
                        currentPatch = PatchManagementDashboardHelper.GetPatchById(encodedPid, language);
                        result.DevicesCount += deviceHostNames.Count;
                    }

                    result.PatchTitles.Add(currentPatch.Title);

                    // Set when at least one host passes the permission check; hosts that fail are
                    // skipped without error.
                    bool atLeastAProcessWasAllowed = false;
                    patchHostNames.ForEach(deviceName =>
                    {
                        Device dev = devices.FindDeviceByName(deviceName);
                        if (PermissionsHelper.IsUserAllowedToManagePM(dev.ParentGuid))
                        {
                            atLeastAProcessWasAllowed = true;
                            dev.SetActionForPatch(new PatchApproval
                                                  {
                                                      Action = Core.ConfigurationService.Base.Policies.ApprovalAction.Approve,
                                                      PatchDate = currentPatch.Date,
                                                      PatchTitle = currentPatch.Title
                                                  });
                        }
                    });

                    if (atLeastAProcessWasAllowed)
                    {
                        PatchManagementDashboardHelper.ClearPatchMgmtCache();
                    }
                    else
                    {
                        throw new UIInternalException("AccessDenied");
                    }
                });

                // Publishes all approvals at once, then clears the patch cache again so views read
                // the new state.
                Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                PatchManagementDashboardHelper.ClearPatchMgmtCache();
                return result;
            });
        }

        /// <summary>
        /// Same flow, counting and permission rule as ApprovePatchUpdatesForDevices, but records
        /// Ignore instead of Approve under its own lock name.
        /// </summary>
        public static PatchActionResult IgnorePatchUpdatesForDevices(List<string> encodedPids, List<string> deviceHostNames, string language, PatchStatusModel status)
        {
            return CallFunctionSynchronized("IgnorePatchUpdatesForDevices", () =>
            {
                var result = new PatchActionResult();

                var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                encodedPids.ForEach(encodedPid =>
                {
                    PatchUpdateTableRowModel currentPatch = null;
                    List<string> patchHostNames = deviceHostNames;
                    if (deviceHostNames == null || deviceHostNames.Count == 0)
                    {
                        currentPatch = PatchManagementDashboardHelper.GetPatchByIdAndHostNames(PatchAction.Ignore, encodedPid, language, status, out patchHostNames);
                        result.DevicesCount += patchHostNames.Count;
                    }
                    else
                    {
                        currentPatch = PatchManagementDashboardHelper.GetPatchById(encodedPid, language);
                        result.DevicesCount += deviceHostNames.Count;
                    }

                    result.PatchTitles.Add(currentPatch.Title);

                    bool atLeastAProcessWasAllowed = false;
                    patchHostNames.ForEach(deviceName =>
                    {
                        Device dev = devices.FindDeviceByName(deviceName);
                        if (PermissionsHelper.IsUserAllowedToManagePM(dev.ParentGuid))
                        {
                            atLeastAProcessWasAllowed = true;
                            dev.SetActionForPatch(new PatchApproval
                                                  {
                                                      Action = Core.ConfigurationService.Base.Policies.ApprovalAction.Ignore,
                                                      PatchDate = currentPatch.Date,
                                                      PatchTitle = currentPatch.Title
                                                  });
                        }
                    });

                    if (atLeastAProcessWasAllowed)
                    {
                        PatchManagementDashboardHelper.ClearPatchMgmtCache();
                    }
                    else
                    {
                        throw new UIInternalException("AccessDenied");
                    }
                });

                Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                PatchManagementDashboardHelper.ClearPatchMgmtCache();
                return result;
            });
        }

        #endregion

        #region Enable/Disable services

        /// <summary>
        /// Reads only the device's own flag and does not consult group policy; a missing device or
        /// status gives false.
        /// </summary>
        public static bool IsPMEnabledForDevice(string deviceName)
        {
            var svrStatus = GetServiceStatusForDevice(deviceName, Service.PatchManagement);
            return svrStatus != null && svrStatus.Enabled;
        }

        public static bool IsAVEnabledForDevice(string deviceName)
        {
            var svrStatus = GetServiceStatusForDevice(deviceName, Service.AntiVirus);
            return svrStatus != null && svrStatus.Enabled;
        }

        /// <summary>
        /// EC maps to the RemoteControl service here.
        /// </summary>
        public static bool IsECEnabledForDevice(string deviceName)
        {
            var svrStatus = GetServiceStatusForDevice(deviceName, Service.RemoteControl);
            return svrStatus != null && svrStatus.Enabled;
        }

        /// <summary>
        /// Converts the UI service type with GroupsHelper and sets the device-level enabled flag.
        /// </summary>
        public static void ToggleServiceStatusForDevice(string deviceName, ServiceTypeModel service, bool val)
        {
            SetServiceStatusForDevice(deviceName, GroupsHelper.ConvertToCSSvcType(service), val);
        }

        /// <summary>
        /// Returns null when the device is unknown, has no status list, or lacks the service.
        /// </summary>
        private static ServiceStatus GetServiceStatusForDevice(string deviceName, Service ServiceType)
        {
            Device dev = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices.FindDeviceByName(deviceName);
            if (dev != null && dev.ServiceStatuses != null)
            {
                return dev.ServiceStatuses.FirstOrDefault(service => service.Service == ServiceType);
            }
            return null;
        }

        /// <summary>
        /// Sets one service's device-level flag under a lock, after checking the policy-exception
        /// permission on the device's parent group. The summary GetModel combines this flag with
        /// the group policy, so turning it on does not enable a service that the group disables.
        /// </summary>
        private static void SetServiceStatusForDevice(string deviceName, Service ServiceType, bool val)
        {
            CallActionSynchronized("SetServiceStatusForDevice", () =>
            {
                CSDevices remoteDevices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                Device dev = remoteDevices.FindDeviceByName(deviceName);
                if (PermissionsHelper.IsUserAllowedToDefinePolicyExceptions(dev.ParentGuid))
                {
                    var serStatus = dev.ServiceStatuses.FirstOrDefault(service => service.Service == ServiceType);
                    serStatus.Enabled = val;

                    Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = remoteDevices;
                }
                else
                {
                    throw new UIInternalException("AccessDenied");
                }
            });
        }

        #endregion

        #region Get Devices

        /// <summary>
        /// Returns every device outside the unclassified group; this comparison is ordinal.
        /// </summary>
        public static List<Device> GetAllDevices()
        {
            var csDevices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
            return csDevices.Devices.Where(x => x.ParentGuid != GroupsHelper.UnClassifiedGroupID).ToList();
        }

        #endregion

        #region device settings

        /// <summary>
        /// Description, credentials and notes are saved the same way. Under a lock named after the
        /// method, the device's group must be viewable; the field is then set on the fetched
        /// collection and the collection is assigned back. Otherwise AccessDenied is thrown.
        /// </summary>
        public static void SaveDeviceDescription(string deviceName, string description)
        {
            CallActionSynchronized("SaveDeviceDescription", () =>
            {
                var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                var dev = devices.FindDeviceByName(deviceName);
                if (PermissionsHelper.IsUserAllowedToViewGroups(dev.ParentGuid))
                {
                    dev.Description = description;
                    Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                }
                else
                {
                    throw new UIInternalException("AccessDenied");
                }
            });
        }

        /// <summary>
        /// The password is stored exactly as passed; this method does not transform it.
        /// </summary>
        public static void SaveDeviceCredentials(string deviceName, string username, string password)
        {
            CallActionSynchronized("SaveDeviceCredentials", () =>
            {
                var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                var dev = devices.FindDeviceByName(deviceName);
                if (PermissionsHelper.IsUserAllowedToViewGroups(dev.ParentGuid))
                {
                    dev.UserName = username;
                    dev.Password = password;
                    Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                }
                else
                {
                    throw new UIInternalException("AccessDenied");
                }
            });
        }

        /// <summary>
        /// These notes reach the overview tab through GetOverviewModel.
        /// </summary>
        public static void SaveNotes(string deviceName, string notes)
        {
            CallActionSynchronized("SaveNotes", () =>
            {
                var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                var dev = devices.FindDeviceByName(deviceName);

                if (PermissionsHelper.IsUserAllowedToViewGroups(dev.ParentGuid))
                {
                    dev.Notes = notes;
                    Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                }
                else
                {
                    throw new UIInternalException("AccessDenied");
                }
            });
        }

        #endregion

        #region Manage Devices for tenants

        /// <summary>
        /// Case-insensitive prefix match over every named device outside the unclassified group,
        /// with label and value both set to the friendly name, so "web" matches "WEB-01". Errors
        /// are logged and rethrown with their original stack.
        /// </summary>
        public static List<AutoCompleteModel> SearchDevicesForAutoComplete(string startsWith)
        {
            try
            {
                var dirEntryList = new List<AutoCompleteModel>();

                Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices.Devices.ForEach(dev =>
                {
                    if (dev.FriendlyName != null && dev.FriendlyName.StartsWith(startsWith, StringComparison.InvariantCultureIgnoreCase) && dev.ParentGuid != GroupsHelper.UnClassifiedGroupID)
                    {
                        dirEntryList.Add(new AutoCompleteModel { label = dev.FriendlyName, value = (dev.FriendlyName) });
                    }
                });

                return dirEntryList;
            }
            catch (Exception ex)
            {
                LogError(ex, CAT, "Failed searching device");
                throw;
            }
        }

        #endregion

        #region Exclusions


        /// <summary>
        /// Starts with the device's own antivirus exclusions, then appends either the global list
        /// or the policy's custom entries, depending on the AV policy of the device's parent group.
        /// Failures while reading the global or custom list are logged, and the device entries are
        /// still returned. SingleOrDefault throws if the relation has more than one policy. A
        /// missing policy, or one that is not an AntivirusPolicy, adds nothing.
        /// </summary>
        public static List<ExclusionListModel> GetDeviceExclusionList(string deviceGUID)
        {
            var device = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices.FindDeviceByGuid(deviceGUID);
            var exclusionList = new List<ExclusionListModel>();
            exclusionList = AVHelper.Convert(device.AvExclusionEntries);

            var policy = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.FindGroupPolicyRelation(device.ParentGuid, Service.AntiVirus).Policies.SingleOrDefault() as AntivirusPolicy;

            if (policy != null)
            {
                if (policy.ExclusionListMode == Core.ConfigurationService.Base.Policies.ExclusionListMode.Global)
                {
                    try
                    {
                        var globalSettings = ServicesHelper.GetGlobalExclusion(true);
                        if (globalSettings != null && globalSettings.Count > 0)
                        {
                            exclusionList.AddRange(globalSettings);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(ex.Message, CAT);
                    }
                }
                else
                {
                    try
                    {
                        if (policy.CustomExclusionEntries != null && policy.CustomExclusionEntries.Count > 0)
                        {
                            var customSettings = AVHelper.Convert(policy.CustomExclusionEntries, true);
                            exclusionList.AddRange(customSettings);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(ex.Message, CAT);
                    }
                }
            }

            return exclusionList;
        }

        /// <summary>
        /// Adds an entry to the device's own exclusion list under a lock and assigns the collection
        /// back. Any exception, including one from an unknown device id, is logged and swallowed,
        /// so callers get no error signal.
        /// </summary>
        public static void AddExclusionToDevice(string deviceGUID, string path, string comment)
        {
            CallActionSynchronized("AddExclusionToDevice", () =>
            {
                try
                {
                    var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                    devices.FindDeviceByGuid(deviceGUID).AddAntivirusExclusionEntry(path, comment);
                    Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                }
                catch (Exception ex)
                {
                    LogError(ex.Message, CAT);
                }
            });
        }

        /// <summary>
        /// Removes the entry for path from the device's own list. Like the add, any exception is
        /// logged and not rethrown.
        /// </summary>
        public static void DeleteExclusionOfDevice(string deviceGUID, string path)
        {
            CallActionSynchronized("DeleteExclusionOfDevice", () =>
            {
                try
                {
                    var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                    devices.FindDeviceByGuid(deviceGUID).RemoveAntivirusExclusionEntry(path);
                    Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                }
                catch (Exception ex)
                {
                    LogError(ex.Message, CAT);
                }
            });
        }

        /// <summary>
        /// Changes the comment of the device's entry for path. Any exception is logged and not
        /// rethrown, so the caller sees success either way.
        /// </summary>
        public static void EditExclusionOfDevice(string deviceGUID, string path, string comment)
        {
            CallActionSynchronized("DeleteExclusionOfDevice", () =>
            {
                try
                {
                    var devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                    devices.FindDeviceByGuid(deviceGUID).EditAntivirusExclusionEntry(path, comment);
                    Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices = devices;
                }
                catch (Exception ex)
                {
                    LogError(ex.Message, CAT);
                }
            });
        }

        #endregion

        #region tenants support

        /// <summary>
        /// Counts the devices from GetAllDevices whose parent is not the unclassified group, so the
        /// result equals that list's length.
        /// </summary>
        public static int GetManagedDevicesCount()
        {
            var count = 0;
            var list = GetAllDevices();

            if (list != null)
            {
                foreach (var device in list)
                {
                    if (device.ParentGuid != GroupsHelper.UnClassifiedGroupID)
                    {
                        count += 1;
                    }
                }
            }

            return count;
        }
        #endregion
    }
}
