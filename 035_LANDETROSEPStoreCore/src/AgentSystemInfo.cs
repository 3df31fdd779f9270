/*
 * Serves stored agent system inventory as service operations: each one opens a repository from
 * RepoFactory in a using block, makes a repository call and disposes it before returning. Writes
 * turn the incoming ControllerManager.Base.AgentSystemInfo into the store form with ToStoreForm,
 * and the wrapper reads turn store records back with ToWrapperForm. Operations in the first region
 * call GetRepoForTenant with no tenant argument, and each has a counterpart in the second region
 * that passes tenantName through; only the second region adds tenant-wide statistics, which load
 * every record and fold them into counts in memory. The reads, timestamp updates and
 * GetAllAgentSystemInfoForTenant log a failure and return null or nothing, while the stores, the
 * statistics and the reporting query raise FaultException<SEPStoreException>.
 */
using System;

using System.Collections.Generic;

using System.ServiceModel;

using System.Linq;


using System.Threading;



using LANDETRO.Common.Utilities;

using LANDETRO.SEP.Store.Repo;

using LANDETRO.SEP.Store.API;

using LANDETRO.SEP.Store.Base;

using LANDETRO.SEP.Store.Base.Utility;

using LANDETRO.SEP.Store.Base.Data;

using LANDETRO.SEP.Core.ControllerManager.Base;
using ControllerManager = LANDETRO.SEP.Core.ControllerManager;



namespace LANDETRO.SEP.Store.Core

{
    /// <summary>
    /// Every repository obtained here lives only for a single call; the class keeps no state of its
    /// own between calls, apart from what it gets from ContractServiceBase such as Logger,
    /// TraceCategory and RepoFactory.
    /// </summary>
    public class AgentSystemInfo : ContractServiceBase, IAgentSystemInfo

    {



        #region Old methods, using the default tenant



        public void StoreAgentSystemInfo(ControllerManager.Base.AgentSystemInfo systemInfo, string hostName)

        {

            Logger.Info(">> StoreAgentSystemInfo", TraceCategory);



            try

            {

                Store.Base.Data.AgentSystemInfo storeAgentSysInfo = systemInfo.ToStoreForm(hostName);

                // drop loopback addresses and adapters left without any address

                List<NetworkAdapterConfiguration> invalidNacs = new List<NetworkAdapterConfiguration>();

                // Pass one only collects the adapters to drop, because taking them out of
                // NetworkAdapterConfiguration inside ForEach would change the list while it is
                // being enumerated.
                storeAgentSysInfo.NetworkAdapterConfiguration.ForEach(nac =>

                    {

                        // Entries with a null Value are kept, because the null check comes before
                        // StartsWith; any non-null value beginning with "127" is removed.
                        nac.IpAddress.RemoveAll(ip => ip.Value != null && ip.Value.StartsWith("127"));

                        // This also catches adapters whose address list was already empty before
                        // the loopback filter ran.
                        if (nac.IpAddress.Count == 0)

                        {

                            invalidNacs.Add(nac);

                        }

                    });



                // Pass two removes the collected adapters once the enumeration over
                // NetworkAdapterConfiguration has finished.
                foreach (NetworkAdapterConfiguration invalidNAc in invalidNacs)

                {

                    storeAgentSysInfo.NetworkAdapterConfiguration.Remove(invalidNAc);

                }



                // The overload with no tenant argument is used, so the record goes wherever
                // RepoFactory sends a request that names no tenant.
                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    repo.StoreAgentSystemInfo(storeAgentSysInfo);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

                // The fault is raised inside the catch, so the closing "<<" log entry is written
                // only after a successful store.
                throw new FaultException<SEPStoreException>(new SEPStoreException((SEPStoreErrorType.ErrorStoringAgentSysInfo)));

            }



            Logger.Info("<< StoreAgentSystemInfo", TraceCategory);

        }



        /// <summary>
        /// Returns the stored record for hostName. A null result means either that the repository
        /// returned null or that the lookup threw, because the exception is logged and swallowed.
        /// </summary>
        public Store.Base.Data.AgentSystemInfo GetAgentSystemInfo(string hostName)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            Store.Base.Data.AgentSystemInfo systemInfo = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    systemInfo = repo.GetAgentSystemInfo(hostName);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            // This exit log runs on both the success and the failure path, so it does not show
            // that the lookup worked.
            Logger.Info("<< GetAgentSystemInfo", TraceCategory);

            return systemInfo;

        }



        /// <summary>
        /// Same lookup as GetAgentSystemInfo(hostName), but the result is converted to the
        /// ControllerManager form; null from the repository or a swallowed failure both give null.
        /// </summary>
        public ControllerManager.Base.AgentSystemInfo GetWrapperAgentSystemInfo(string hostName)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            Store.Base.Data.AgentSystemInfo inStoreSystemInfo = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    inStoreSystemInfo = repo.GetAgentSystemInfo(hostName);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< GetAgentSystemInfo", TraceCategory);



            if (inStoreSystemInfo != null)

            {

                // The conversion is outside the try block, so an exception from ToWrapperForm
                // reaches the caller unlogged.
                return inStoreSystemInfo.ToWrapperForm();

            }

            else

            {

                return null;

            }

        }



        /// <summary>
        /// Fetches the records for several host names in one repository call; what the list holds
        /// for unknown names is decided by the repository. On failure the result is null rather
        /// than an empty list.
        /// </summary>
        public List<Store.Base.Data.AgentSystemInfo> GetAgentSystemInfo(List<string> hostNames)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            List<Store.Base.Data.AgentSystemInfo> systemInfo = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    systemInfo = repo.GetAgentSystemInfo(hostNames);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< GetAgentSystemInfo", TraceCategory);

            return systemInfo;

        }



        /// <summary>
        /// List form of the wrapper read: each store record is converted with ToWrapperForm,
        /// keeping the repository's order. Null means the repository call failed or returned null.
        /// </summary>
        public List<ControllerManager.Base.AgentSystemInfo> GetWrapperAgentSystemInfo(List<string> hostNames)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            List<Store.Base.Data.AgentSystemInfo> inStoreSystemInfo = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    inStoreSystemInfo = repo.GetAgentSystemInfo(hostNames);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< GetAgentSystemInfo", TraceCategory);



            if (inStoreSystemInfo != null)

            {

                // A null element in the repository's list would make this projection throw outside
                // the try block.
                return inStoreSystemInfo.Select(r => r.ToWrapperForm()).ToList();

            }

            else

            {

                return null;

            }

        }



        /// <summary>
        /// Asks the repository to refresh the timestamp for one host. Errors are logged and
        /// swallowed, so the caller cannot tell whether the update happened.
        /// </summary>
        public void UpdateTimestamp(string hostName)

        {

            Logger.Info(">> UpdateTimestamp", TraceCategory);



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    repo.UpdateTimestamp(hostName);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< UpdateTimestamp", TraceCategory);



        }



        /// <summary>
        /// Bulk form of the timestamp refresh; every host name goes to the repository in a single
        /// call, and failures are swallowed just as in the single-host form.
        /// </summary>
        public void UpdateTimestamp(List<string> hostNames)

        {

            Logger.Info(">> UpdateTimestamp", TraceCategory);



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    repo.UpdateTimestamp(hostNames);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< UpdateTimestamp", TraceCategory);

        }



        /// <summary>
        /// Returns the host names the repository reports for period, presumably those whose
        /// timestamp, as set by UpdateTimestamp, falls inside it. A null result means the query
        /// failed.
        /// </summary>
        public List<string> GetActivelyUpdatedDevices(TimeSpan period)

        {

            Logger.Info(">> GetActivelyUpdatedDevices", TraceCategory);

            List<string> list = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>())

                {

                    list = repo.GetActivelyUpdatedDevices(period);

                }

            }

            catch (Exception e)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());

            }



            Logger.Info("<< GetActivelyUpdatedDevices", TraceCategory);



            return list;

        }



        #endregion Old methods, using the default tenant



        #region New methods that take an additional Tenant name



        /// <summary>
        /// Tenant-aware store. Unlike the overload without a tenant, it saves the converted record
        /// as it is, with no loopback or empty-adapter filtering, so such entries reach the
        /// repository unchanged.
        /// </summary>
        public void StoreAgentSystemInfo(ControllerManager.Base.AgentSystemInfo systemInfo, string hostName, string tenantName)

        {

            Logger.Info(">> StoreAgentSystemInfo", TraceCategory);



            try

            {

                Store.Base.Data.AgentSystemInfo storeAgentSysInfo = systemInfo.ToStoreForm(hostName);



                // tenantName is passed through as given and not checked here, so an empty or
                // unknown name is handled by RepoFactory.
                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    repo.StoreAgentSystemInfo(storeAgentSysInfo);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

                throw new FaultException<SEPStoreException>(new SEPStoreException((SEPStoreErrorType.ErrorStoringAgentSysInfo)));

            }



            Logger.Info("<< StoreAgentSystemInfo", TraceCategory);

        }



        /// <summary>
        /// Tenant-aware single-host read; null means either that no record came back or that the
        /// call threw and the error was logged.
        /// </summary>
        public Store.Base.Data.AgentSystemInfo GetAgentSystemInfo(string hostName, string tenantName)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            Store.Base.Data.AgentSystemInfo systemInfo = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    systemInfo = repo.GetAgentSystemInfo(hostName);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< GetAgentSystemInfo", TraceCategory);

            return systemInfo;

        }



        /// <summary>
        /// Counts agents by OperatingSystem.Caption. For example, records with captions "A", "A"
        /// and "B" plus one with no OperatingSystem give {"A": 2, "B": 1}. Repository and counting
        /// failures become a fault of type Unknown carrying the exception message.
        /// </summary>
        public Dictionary<string, int> GetAgentSystemInfoOsDistribution(string tenantName)

        {

            var osCollection = new Dictionary<string, int>();

            try

            {

                IEnumerable<Store.Base.Data.AgentSystemInfo> results = null;

                using (var agentSysInfoRepo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    // The repository is disposed at the end of the using block, before the loop
                    // below enumerates results.
                    results = agentSysInfoRepo.GetAllAgentSystemInfo();

                }

                if (results != null)

                {

                    foreach (var record in results)

                    {

                        // Records without an OperatingSystem are skipped and counted nowhere, so
                        // the counts can add up to fewer than the number of records.
                        if (record.OperatingSystem != null)

                        {

                            // A null Caption makes the dictionary lookup throw
                            // ArgumentNullException, which the catch below turns into the Unknown
                            // fault.
                            if (osCollection.ContainsKey(record.OperatingSystem.Caption))

                            {

                                osCollection[record.OperatingSystem.Caption]++;

                            }

                            else

                            {

                                osCollection.Add(record.OperatingSystem.Caption, 1);

                            }

                        }

                    }

                }

            }

            catch (Exception ex)

            {

                Logger.Error("GetManagedNetworkConfigCount: Failed with [{0}]", TraceCategory, ex.ToString());

                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);

            }

            return osCollection;

        }



        /// <summary>
        /// Returns a tuple whose Item1 counts every non-empty IP address value and whose Item2
        /// counts adapters with a non-empty MAC address, across all agents of the tenant. For
        /// example, one adapter with a MAC and two addresses plus one adapter without a MAC and one
        /// address gives (3, 1).
        /// </summary>
        public Tuple<int, int> GetManagedNetworkConfigCount(string tenantName)

        {

            Logger.Info(">> GetManagedNetworkConfigCount", TraceCategory);



            var network = 0;

            var adapter = 0;



            try

            {

                IEnumerable<Store.Base.Data.AgentSystemInfo> results = null;

                using (var agentSysInfoRepo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    results = agentSysInfoRepo.GetAllAgentSystemInfo();

                }



                if (results != null)

                {

                    foreach (var record in results)

                    {

                        // Records, address lists and individual address entries that are null are
                        // skipped instead of throwing, so partly filled inventories still count.
                        if (record.NetworkAdapterConfiguration != null)

                        {

                            foreach (var configuration in record.NetworkAdapterConfiguration)

                            {

                                // The adapter and address counts are independent: an adapter
                                // without a MAC still adds its addresses to the network count.
                                if (!string.IsNullOrEmpty(configuration.MacAddress))

                                {

                                    adapter++;

                                }

                                if (configuration.IpAddress != null)

                                {

                                    foreach (var ip in configuration.IpAddress)

                                    {

                                        if (ip != null && !string.IsNullOrEmpty(ip.Value))

                                        {

                                            network++;

                                        }

                                    }

                                }

                            }

                        }

                    }

                }

            }

            catch (Exception ex)

            {

                Logger.Error("GetManagedNetworkConfigCount: Failed with [{0}]", TraceCategory, ex.ToString());

                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);

            }



            Logger.Info("<< GetManagedNetworkConfigCount", TraceCategory);

            return new Tuple<int, int>(network, adapter);

        }



        /// <summary>
        /// Sums disk capacity over the tenant's logical disks and counts system-drive disks with
        /// less than 10% free space. A failure anywhere, including division by zero on a disk whose
        /// Size is 0 in the ratio below, becomes a fault of type Unknown.
        /// </summary>
        public StorageStatistics GetStorageStatistics(string tenantName)

        {

            Logger.Info(">> GetStorageStatistics", TraceCategory);



            var result = new StorageStatistics();



            try

            {

                IEnumerable<Store.Base.Data.AgentSystemInfo> results = null;

                using (var agentSysInfoRepo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    // This repository call returns AgentSystemInfo records, and each record's
                    // LogicalDisk list and OperatingSystem are read below.
                    results = agentSysInfoRepo.GetAllLogicalDisks();

                }



                if (results != null)

                {

                    foreach (var record in results)

                    {

                        if (record.LogicalDisk != null)

                        {

                            // The null character is the default, so when no system drive is known
                            // the letter check below matches only names that begin with the null
                            // character, and in practice nothing from that host is flagged as low
                            // on storage.
                            char systemDriveLetter = '\0';

                            if (record.OperatingSystem != null && !string.IsNullOrEmpty(record.OperatingSystem.SystemDrive) && record.OperatingSystem.SystemDrive.Length > 0)

                            {

                                // Only the first character of SystemDrive is kept; with a value
                                // such as "C:" the letter is 'C'.
                                systemDriveLetter = record.OperatingSystem.SystemDrive[0];

                            }



                            foreach (var disk in record.LogicalDisk)

                            {

                                if (disk.Size.HasValue)

                                {

                                    if (disk.FreeSpace.HasValue)

                                    {

                                        // TotalDevices goes up once per disk that reports both
                                        // Size and FreeSpace, so a host with three such disks adds
                                        // 3; disks missing either value add nothing to the totals.
                                        result.TotalDevices++;

                                        // Both values are divided by 1024 before being added, so
                                        // the totals are in units 1024 times larger than the ones
                                        // the disks report.
                                        result.TotalStorageSize += disk.Size.Value / 1024;

                                        result.TotalFreeSpace += disk.FreeSpace.Value / 1024;

                                    }

                                }

                                // Check for devices with low disk space in the OS drive

                                if (!string.IsNullOrEmpty(disk.Name) && disk.Name.Length > 0 && disk.Name[0] == systemDriveLetter)

                                {

                                    if (disk.Size.HasValue)

                                    {

                                        if (disk.FreeSpace.HasValue)

                                        {

                                            // The ratio is computed in decimal so it is not
                                            // truncated. For example, Size 100 and FreeSpace 9
                                            // give 0.09 and count as low, while FreeSpace 10 gives
                                            // exactly 0.1 and does not.
                                            if (((decimal)disk.FreeSpace.Value / (decimal)disk.Size.Value) < (decimal)0.1)

                                            {

                                                Logger.Info("GetStorageStatistics: Found device [{0}] with low storage space, total [{1}], free [{2}]", TraceCategory, record.HostName, disk.Size.Value, disk.FreeSpace.Value);

                                                // This counts disks, not hosts: two disks whose
                                                // names start with the system drive letter on one
                                                // host add 2.
                                                result.DevicesWithLowStorage++;

                                            }

                                        }

                                    }

                                }

                            }

                        }

                    }

                }

            }

            catch (Exception ex)

            {

                Logger.Error("GetStorageStatistics: Failed with [{0}]", TraceCategory, ex.ToString());

                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);

            }



            Logger.Info("<< GetStorageStatistics", TraceCategory);

            return result;

        }



        /// <summary>
        /// Tenant-aware wrapper read; the conversion happens outside the try block, so only
        /// repository failures are swallowed into a null result.
        /// </summary>
        public ControllerManager.Base.AgentSystemInfo GetWrapperAgentSystemInfo(string hostName, string tenantName)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            Store.Base.Data.AgentSystemInfo inStoreSystemInfo = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    inStoreSystemInfo = repo.GetAgentSystemInfo(hostName);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< GetAgentSystemInfo", TraceCategory);



            if (inStoreSystemInfo != null)

            {

                return inStoreSystemInfo.ToWrapperForm();

            }

            else

            {

                return null;

            }

        }



        /// <summary>
        /// Unlike the single-host tenant overloads, this one builds its repository with
        /// RepoFactory.Create instead of GetRepoForTenant. As elsewhere, a failure gives null.
        /// </summary>
        public List<Store.Base.Data.AgentSystemInfo> GetAgentSystemInfo(List<string> hostNames, string tenantName)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            List<Store.Base.Data.AgentSystemInfo> systemInfo = null;



            try

            {

                using (var repo = RepoFactory.Create<IAgentSystemInfoRepo>(tenantName))

                {

                    systemInfo = repo.GetAgentSystemInfo(hostNames);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< GetAgentSystemInfo", TraceCategory);

            return systemInfo;

        }



        /// <summary>
        /// List wrapper read for a tenant, also built with RepoFactory.Create; each record is
        /// converted with ToWrapperForm in the repository's order, and null means failure.
        /// </summary>
        public List<ControllerManager.Base.AgentSystemInfo> GetWrapperAgentSystemInfo(List<string> hostNames, string tenantName)

        {

            Logger.Info(">> GetAgentSystemInfo", TraceCategory);

            List<Store.Base.Data.AgentSystemInfo> inStoreSystemInfo = null;



            try

            {

                using (var repo = RepoFactory.Create<IAgentSystemInfoRepo>(tenantName))

                {

                    inStoreSystemInfo = repo.GetAgentSystemInfo(hostNames);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< GetAgentSystemInfo", TraceCategory);



            if (inStoreSystemInfo != null)

            {

                return inStoreSystemInfo.Select(r => r.ToWrapperForm()).ToList();

            }

            else

            {

                return null;

            }

        }



        /// <summary>
        /// Tenant-aware timestamp refresh for one host; errors are logged and swallowed.
        /// </summary>
        public void UpdateTimestamp(string hostName, string tenantName)

        {

            Logger.Info(">> UpdateTimestamp", TraceCategory);



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    repo.UpdateTimestamp(hostName);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< UpdateTimestamp", TraceCategory);



        }



        /// <summary>
        /// Tenant-aware bulk timestamp refresh; errors are logged and swallowed.
        /// </summary>
        public void UpdateTimestamp(List<string> hostNames, string tenantName)

        {

            Logger.Info(">> UpdateTimestamp", TraceCategory);



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    repo.UpdateTimestamp(hostNames);

                }

            }

            catch (Exception ex)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());

            }



            Logger.Info("<< UpdateTimestamp", TraceCategory);

        }



        /// <summary>
        /// Tenant-aware form of GetActivelyUpdatedDevices; null means the repository call failed.
        /// </summary>
        public List<string> GetActivelyUpdatedDevices(TimeSpan period, string tenantName)

        {

            Logger.Info(">> GetActivelyUpdatedDevices", TraceCategory);

            List<string> list = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    list = repo.GetActivelyUpdatedDevices(period);

                }

            }

            catch (Exception e)

            {

                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());

            }



            Logger.Info("<< GetActivelyUpdatedDevices", TraceCategory);



            return list;

        }



        /// <summary>
        /// Returns every stored record for the tenant, or null when loading fails.
        /// </summary>
        public IEnumerable<Store.Base.Data.AgentSystemInfo> GetAllAgentSystemInfoForTenant(string tenantName)

        {

            Logger.Info(">> GetAllAgentSystemInfoForTenant", TraceCategory);

            IEnumerable<Store.Base.Data.AgentSystemInfo> list = null;



            try

            {

                using (var repo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                {

                    // ToList forces the enumeration while the repository is still open, so callers
                    // never enumerate a sequence whose repository has already been disposed.
                    list = repo.GetAllAgentSystemInfo().ToList();

                }

            }

            catch (Exception e)

            {

                Logger.Error("GetAllAgentSystemInfoForTenant: Failed with [{0}]", TraceCategory, e.ToString());

            }



            Logger.Info("<< GetAllAgentSystemInfoForTenant", TraceCategory);



            return list;

        }



        #endregion New methods that take an additional Tenant name



        #region Implementation of IAgentSystemInfo

        /// <summary>

        /// Returns all the Hardware Inventory for the given devices queried in a specific timeframe

        /// </summary>

        /// <param name="dateFilters"> Define the timeframe containing the date to start searching </param>

        /// <param name="tenantName"> What is the Tenant to compare against </param>

        /// <param name="deviceHostNames"> Devices to search only in this timeframe, if null then we can search all the devices</param>

        /// <param name="reportOriginatorGuid">Guid for the current authenticated user</param>

        /// <returns>Returns an IEnumerable of AgentSystemInfo</returns>

        public IEnumerable<Store.Base.Data.AgentSystemInfo> GetAgentSystemInfoForReporting(IEnumerable<SearchDateFilter> dateFilters, string tenantName, IEnumerable<String> deviceHostNames, string reportOriginatorGuid)

        {

            //Tenant name cannot be an empty string.

            if (string.IsNullOrEmpty(tenantName))

            {

                // These argument checks run before the try block, so their faults reach the caller
                // without being logged here.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.TenantNameMissing), "Tenant name must not be empty!");

            }

            //Report Originator GUID cannot be empty.

            if (string.IsNullOrEmpty(reportOriginatorGuid))

            {

                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ReportOriginatorGuidMissing), "Report Originator GUID must not be empty!");

            }



            var results = new List<Store.Base.Data.AgentSystemInfo>();

            Logger.Info("GetAssetInfoForReporting: >>", TraceCategory);



            try

            {

                // The calling principal must hold the System or SuperUser role; the user named by
                // reportOriginatorGuid is checked separately below, so both must pass before any
                // data is read.
                if (Thread.CurrentPrincipal.IsInRole("System") || Thread.CurrentPrincipal.IsInRole("SuperUser"))

                {

                    Logger.Info("GetAssetInfoForReporting: Generating reporting for tenant {0} on behalf of user with GUID {1}.", TraceCategory, tenantName, reportOriginatorGuid);



                    // Check if current user has permission to generate reports on tenant [tenantName] with GUID [reportOriginatorGuid].

                    if (!UserCanGenerateReports(tenantName, reportOriginatorGuid))

                    {

                        Logger.Warn("GetAssetInfoForReporting: User with GUID {0} does not have permission to generate reports for tenant {1}!", TraceCategory, reportOriginatorGuid, tenantName);

                        // This fault derives from FaultException, so the first catch below logs
                        // and rethrows it instead of wrapping it as Unknown.
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));

                    }



                    // Check if current user has permission to generate reports on Hardware Assets for the devices specified and add those who it has permission to.

                    IEnumerable<string> devicesUserHasPermissionForReporting = this.GetAvailableDevicesWithPermissionForReporting(tenantName, reportOriginatorGuid);



                    // From the devices passed as parameter get only the ones current user has permission to create reports on. If list is empty will generate reports for all the devices user has permission to create reports.

                    if (deviceHostNames != null && deviceHostNames.Any())

                    {

                        // Intersect keeps only requested hosts the user may report on, without
                        // duplicates. For example, permitted {a, b, c} and requested {b, d} give
                        // {b}. A null or empty request leaves the full permitted set.
                        devicesUserHasPermissionForReporting = devicesUserHasPermissionForReporting.Intersect(deviceHostNames);

                    }



                    // The sequence from Intersect is evaluated lazily, so Any() here and the
                    // repository call both run the intersection.
                    if (devicesUserHasPermissionForReporting != null && devicesUserHasPermissionForReporting.Any())

                    {

                        using (var agentSysInfoRepo = RepoFactory.GetRepoForTenant<IAgentSystemInfoRepo>(tenantName))

                        {

                            // The repository result is copied into a new List, which would throw
                            // if the repository returned null; that exception would then surface
                            // as an Unknown fault.
                            results = new List<Store.Base.Data.AgentSystemInfo>(agentSysInfoRepo.GetAgentSystemInfoForReporting(dateFilters, devicesUserHasPermissionForReporting));

                        }

                    }

                    else

                    {

                        // The call still succeeds and returns the empty list created above, so
                        // callers cannot tell "no permitted devices" from "no inventory in the
                        // timeframe".
                        Logger.Warn("GetAssetInfoForReporting: User does not have access to any device", TraceCategory);

                    }

                    //else we return an empty list if we do not have any devices to filter against

                }

                else

                {

                    Logger.Error("Only system and super users can trigger the generation of reports. (Call failed for user with GUID: {0}).", TraceCategory, Thread.CurrentPrincipal.Identity.Name);



                    // Callers outside the two roles get the same Unauthorized fault as users who
                    // fail the permission check.
                    throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));

                }

            }

            catch (FaultException fex)

            {

                Logger.Error("GetAssetInfoForReporting: Failed with [{0}]", TraceCategory, fex.ToString());

                // A bare throw keeps the original fault type and stack, so Unauthorized and other
                // SEPStoreException details reach the client unchanged.
                throw;

            }

            catch (Exception ex)

            {

                Logger.Error("GetAssetInfoForReporting: Failed with [{0}]", TraceCategory, ex.ToString());

                // Any other exception is wrapped as an Unknown fault, and only its message is
                // passed on to the caller.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);

            }

            Logger.Info("GetAssetInfoForReporting: <<", TraceCategory);

            return results;

        }



        #endregion Implementation of IAgentSystemInfo

    }

}
