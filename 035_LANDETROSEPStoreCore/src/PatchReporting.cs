using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Repo;
using LANDETRO.SEP.Store.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BASE = LANDETRO.SEP.Base;

namespace LANDETRO.SEP.Store.Core
{
    /// <summary>
    /// Patch reporting service built on DeviceServiceBase. Each call opens its own repository
    /// inside a using block, so no repository state is kept between calls. The only shared instance
    /// state is the cached configuration client and the telemetry client.
    /// </summary>
    public class PatchReporting : DeviceServiceBase, IPatchReporting
    {
        /// <summary>
        /// Created in Init and disposed in UnInit; no other member of this class reads it.
        /// </summary>
        TelemetryClient telemetryClient;
        /// <summary>
        /// Guards the lazy creation of csCache so that concurrent first callers of CsCache cannot
        /// each build a client.
        /// </summary>
        private readonly object lck = new object();

        /// <summary>
        /// Backing field for CsCache; it stays null until the first read of the property, which is
        /// why UnInit checks it before disposing.
        /// </summary>
        CsClient csCache;
        public override CsClient CsCache
        {
            // Creates the client on first use under the lock, so every caller afterwards shares
            // one instance. The return reads the field after the lock is released, by which time
            // it has been set.
            get
            {
                lock (lck)
                {
                    if (csCache == null)
                    {
                        csCache = new CsClient();
                    }
                }
                return csCache;
            }
        }

        /// <summary>
        /// Disposes only the clients that were actually created, then lets the base class finish
        /// its own shutdown.
        /// </summary>
        public override void UnInit()
        {
            if (csCache != null)
            {
                csCache.Dispose();
            }

            if (telemetryClient != null)
            {
                telemetryClient.Dispose();
            }

            base.UnInit();
        }

        /// <summary>
        /// Sets the trace category before base.Init runs, so any logging during base initialisation
        /// already carries this category. The result of the base call is passed through unchanged.
        /// </summary>
        public override bool Init(string configDir)
        {
            TraceCategory = "StorePatchReporting";
            telemetryClient = new TelemetryClient();

            return base.Init(configDir);
        }

        /// <summary>
        /// Returns patches with the given status and dates, after approval checks. The empty-tenant
        /// fault is thrown before the try block, so it reaches the caller as TenantNameMissing.
        /// Faults raised inside the try, including Unauthorized, are caught by the general handler
        /// and re-thrown as ErrorReadingData carrying the original message.
        /// </summary>
        public List<PatchInfo> GetPatchesByStatus(DateTime startDate, DateTime endDate, PatchStatus patchStatus, String tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.TenantNameMissing), "Tenant name must not be empty!");
            }

            // Stays null when a non-privileged user has no permitted devices, so callers get null
            // rather than an empty list in that case.
            List<PatchInfo> results = null;

            Logger.Info("GetPatchesByStatus: >>", TraceCategory);

            try
            {
                //Check if it's system and super user or return claims and tenants that
                //the user has access to
                if (Thread.CurrentPrincipal.IsInRole(SEPRoles.System) || Thread.CurrentPrincipal.IsInRole(SEPRoles.SuperUser))
                {
                    Logger.Info("GetPatchesStatusWDates: Returning all data as System or SuperUser found", TraceCategory);

                    // The privileged branch passes null as the device filter, which is the case
                    // the log line above reports as returning all data.
                    using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                    {
                        results = PerformApprovalChecks(repo.GetPatchesInfo(startDate, endDate, patchStatus, null), tenantName);
                    }
                }
                else
                {
                    // Only an SEPFormsIdentity carries the claims that
                    // GetAvailableDevicesWithPermission needs; any other identity type goes to the
                    // Unauthorized branch below.
                    SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                    if (identity != null)
                    {
                        IList<string> devicesWithPermission = GetAvailableDevicesWithPermission(tenantName, identity);
                        // A null or empty permitted-device list skips the query and only logs a
                        // warning.
                        if (devicesWithPermission != null && devicesWithPermission.Count > 0)
                        {
                            Logger.Info("GetPatchesByStatus: User has access to [{0}] devices", TraceCategory, devicesWithPermission.Count);
                            // In this branch the repository is requested without the tenant name
                            // argument, unlike the privileged branch, while PerformApprovalChecks
                            // below still uses tenantName.
                            using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>())
                            {
                                results = PerformApprovalChecks(repo.GetPatchesInfo(startDate, endDate, patchStatus, devicesWithPermission.ToArray()), tenantName);
                            }
                        }
                        else
                        {
                            Logger.Warn("GetPatchesByStatus: User does not have access to any device", TraceCategory);
                        }
                    }
                    else
                    {
                        Logger.Error("GetPatchesByStatus: User's identity is not as expected. Can not work out authorization claims", TraceCategory);
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), "User is not properly authenticated");
                    }
                }
            }
            catch (Exception e)
            {
                // The full exception text is logged here, while the fault sent to the client
                // carries only e.Message.
                Logger.Error("GetPatchesByStatus: Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }

            Logger.Info("GetPatchesByStatus: <<", TraceCategory);

            return results;
        }

        /// <summary>
        /// Resolves the tenant from the authenticated user and delegates to the tenant-specific
        /// overload.
        /// </summary>
        public List<PatchInfo> GetPatchesStatus()
        {
            return GetPatchesStatus(RepoFactory.GetTenantNameForAuthenticatedUser());
        }

        /// <summary>
        /// Same role and permission flow as GetPatchesByStatus but with no date or status filter.
        /// There is no empty-tenant check here, so tenantName goes straight to RepoFactory and
        /// PerformApprovalChecks.
        /// </summary>
        public List<PatchInfo> GetPatchesStatus(String tenantName)
        {
            List<PatchInfo> results = null;

            Logger.Info("GetPatchesStatus: >>", TraceCategory);

            try
            {
                //Check if it's system and super user or return claims and tenants that
                //the user has access to
                if (Thread.CurrentPrincipal.IsInRole(SEPRoles.System) || Thread.CurrentPrincipal.IsInRole(SEPRoles.SuperUser))
                {
                    Logger.Info("GetPatchesStatusWDates: Returning all data as System or SuperUser found", TraceCategory);

                    using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                    {
                        // The cast picks the string-array overload of GetPatchesInfo, since a bare
                        // null would be ambiguous. Null here stands for the unfiltered privileged
                        // query.
                        results = PerformApprovalChecks(repo.GetPatchesInfo((string[])null), tenantName);
                    }
                }
                else
                {
                    SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                    if (identity != null)
                    {
                        IList<string> devicesWithPermission = GetAvailableDevicesWithPermission(tenantName, identity);
                        if (devicesWithPermission != null && devicesWithPermission.Count > 0)
                        {
                            Logger.Info("GetPatchesStatus: User has access to [{0}] devices", TraceCategory, devicesWithPermission.Count);
                            // The user's permitted hostnames become the repository filter, so only
                            // those devices' records are returned.
                            using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                            {
                                results = PerformApprovalChecks(repo.GetPatchesInfo(devicesWithPermission.ToArray()), tenantName);
                            }
                        }
                        else
                        {
                            Logger.Warn("GetPatchesStatus: User does not have access to any device", TraceCategory);
                        }
                    }
                    else
                    {
                        Logger.Error("GetPatchesStatus: User's identity is not as expected. Can not work out authorization claims", TraceCategory);
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), "User is not properly authenticated");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("GetPatchesStatus: Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }

            Logger.Info("GetPatchesStatus: <<", TraceCategory);

            return results;
        }

        /// <summary>
        /// Date-range variant used by UpdatePatchesSummariesForTenant to fetch records scanned
        /// since the last stored summary. Its results have already been through
        /// PerformApprovalChecks, so the summary counts see overlaid statuses such as Approved.
        /// </summary>
        public List<PatchInfo> GetPatchesStatus(DateTime startScanDate, DateTime endScanDate, String tenantName)
        {
            List<PatchInfo> results = null;

            Logger.Info("GetPatchesStatusWDates: >>", TraceCategory);

            try
            {
                //Check if it's system and super user or return claims and tenants that
                //the user has access to
                if (Thread.CurrentPrincipal.IsInRole(SEPRoles.System) || Thread.CurrentPrincipal.IsInRole(SEPRoles.SuperUser))
                {
                    Logger.Info("GetPatchesStatusWDates: Returning all data as System or SuperUser found", TraceCategory);

                    using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                    {
                        // Both date bounds go to the repository unchanged; how they are compared
                        // with ScanDate is decided there.
                        results = PerformApprovalChecks(repo.GetPatchesInfo(startScanDate, endScanDate, null), tenantName);
                    }
                }
                else
                {
                    SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                    if (identity != null)
                    {
                        IList<string> devicesWithPermission = GetAvailableDevicesWithPermission(tenantName, identity);
                        if (devicesWithPermission != null && devicesWithPermission.Count > 0)
                        {
                            Logger.Info("GetPatchesStatusWDates: User has access to [{0}] devices", TraceCategory, devicesWithPermission.Count);

                            using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                            {
                                results = PerformApprovalChecks(repo.GetPatchesInfo(startScanDate, endScanDate, devicesWithPermission.ToArray()), tenantName);
                            }
                        }
                        else
                        {
                            Logger.Warn("GetPatchesStatusWDates: User does not have access to any device", TraceCategory);
                        }
                    }
                    else
                    {
                        Logger.Error("GetPatchesStatusWDates: User's identity is not as expected. Can not work out authorization claims", TraceCategory);
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), "User is not properly authenticated");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("GetPatchesStatusWDates: Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }

            Logger.Info("GetPatchesStatusWDates: <<", TraceCategory);

            return results;
        }

        /// <summary>
        /// Builds one PatchSummary per calendar day across all devices of the tenant, and inserts
        /// zero-install filler days between recorded days and up to today. Example: summaries on
        /// the 1st (missing 5, installed 3) and the 4th produce extra entries for the 2nd and 3rd,
        /// each with missing 5 and installed 0. If the 4th is before today, further entries run up
        /// to today. With fewer than two days of data no filler is added at all.
        /// </summary>
        public List<PatchSummary> GetPatchesSummary(string tenantName)
        {
            List<PatchSummary> retVal = null;

            Logger.Info("GetPatchesSummary >>", TraceCategory);

            try
            {
                List<PatchDeviceSummary> patchDevicesSummary;
                // The same repository instance is passed to UpdatePatchesSummariesForTenant, so
                // the summary read, the check for newer records and the re-read all go through one
                // connection.
                using (IPatchSummaryReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchSummaryReportingRepo>(tenantName))
                {
                    patchDevicesSummary = repo.GetPatchDevicesSummary();
                    // The re-read happens only when new device summaries were stored. Otherwise
                    // the first read is reused.
                    if (UpdatePatchesSummariesForTenant(tenantName, repo, patchDevicesSummary))
                    {
                        // repository data was changed, get new value
                        patchDevicesSummary = repo.GetPatchDevicesSummary();
                    }
                }

                // Groups device summaries by day, ignoring time. The third constructor argument is
                // the number of device summaries recorded that day, and the missing and installed
                // totals are sums over those devices.
                retVal = patchDevicesSummary.GroupBy(a => a.Date.Date).Select(grp => new PatchSummary(grp.Sum(b => b.TotalMissing), grp.Sum(c => c.TotalInstalled), grp.Count(), grp.Key.Date)).ToList();

                // Sorting is required because the gap detection below compares each entry only
                // with its immediate neighbour.
                retVal = retVal.OrderBy(a => a.Date).ToList();

                // Filler entries are collected separately so that retVal keeps its indices while
                // the loop walks it.
                List<PatchSummary> temp = new List<PatchSummary>();

                if (retVal.Count > 1)
                {
                    for (int index = 0; index < retVal.Count; index++)
                    {
                        // Every entry except the last is compared with the next one. The last
                        // entry goes to the else-if branch instead.
                        if (index + 1 < retVal.Count)
                        {
                            PatchSummary current = new PatchSummary(retVal[index]);
                            PatchSummary next = new PatchSummary(retVal[index + 1]);

                            // check if there is a day gap between the current item and the next one
                            if ((current.Date.AddDays(1)).Date != next.Date)
                            {
                                while ((current.Date.AddDays(1)).Date != next.Date)
                                {
                                    // Advancing current one day at a time keeps the missing total
                                    // and device count from the earlier day, while the installed
                                    // total is reset to 0 for each filler day.
                                    current.Date = current.Date.AddDays(1);
                                    current.TotalInstalled = 0;

                                    temp.Add(new PatchSummary(current));
                                }
                            }
                        }
                        // verify that there are no data missing for the most recent day
                        else if (retVal[index].Date < DateTime.Now.Date)
                        {
                            PatchSummary current = new PatchSummary(retVal[index]);
                            
                            // fill out the gaps with zeroes
                            while (!current.Date.Date.Equals(DateTime.Now.Date))
                            {
                                current.Date = current.Date.AddDays(1);
                                current.TotalInstalled = 0;
                                temp.Add(new PatchSummary(current));
                            }
                        }
                    }
                }

                //Add the extra patch data into the list
                retVal.AddRange(temp);

                //re-sort the list once the filling has been done
                retVal = retVal.OrderBy(a => a.Date).ToList();
            }
            catch (Exception e)
            {
                // Any failure, including one from the repository re-read, is logged and returned
                // as ErrorReadingData.
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }


            Logger.Info("GetPatchesSummary <<", TraceCategory);

            return retVal;
        }

        /// <summary>
        /// Stores per-device daily summaries for patch records scanned since the last stored
        /// summary date, and returns true only when it added at least one. Exceptions are logged
        /// and swallowed, so GetPatchesSummary still answers from the data it already read. If an
        /// exception happens after some summaries were added, the method still returns false.
        /// </summary>
        private bool UpdatePatchesSummariesForTenant(String tenantName, IPatchSummaryReportingRepo repo, List<PatchDeviceSummary> patchDevicesSummary)
        {
            Logger.Info("UpdatePatchesSummariesForTenant >>", TraceCategory);
            try
            {
                DateTime lastPatchSummary = repo.GetLastPatchSummaryDate();
                // The upper bound is the last representable day, so every record from
                // lastPatchSummary onward is included. This goes through the public
                // GetPatchesStatus, so the current principal's role and device permissions also
                // apply here.
                List<PatchInfo> newPatchInfos = GetPatchesStatus(lastPatchSummary, DateTime.MaxValue.ToUniversalTime().Date, tenantName);
                if (newPatchInfos != null && newPatchInfos.Count > 0)
                {
                    long count = 0;
                    // Only when exactly one summary row exists is its installed plus missing total
                    // used for comparison. With zero or several rows, count stays 0 and any
                    // non-empty result triggers an update.
                    if (patchDevicesSummary.Count == 1)
                    {
                        count = patchDevicesSummary[0].TotalInstalled + patchDevicesSummary[0].TotalMissing;
                    }

                    // Example: one stored row with 4 installed and 6 missing gives 10. If 10 new
                    // records come back, nothing is written and the method returns false.
                    if (count != newPatchInfos.Count)
                    {
                        List<PatchDeviceSummary> summaries = null;

                        //Group by hostname and date anc calculate the summary
                        summaries = newPatchInfos.GroupBy(item => new { item.Hostname, Date = item.ScanDate.Date })
                                                 .Select(grp => new PatchDeviceSummary(grp.Count(a => (a.Status == PatchStatus.Missing || a.Status == PatchStatus.Failed || a.Status == PatchStatus.Approved) && (a.ScanDate.Date == grp.Key.Date)),
                                                                                        grp.Count(a => a.Status == PatchStatus.Installed),
                                                                                        grp.Count(a => (a.Status == PatchStatus.Installed && a.InstalledDate != null && a.InstalledDate.Value.Date == grp.Key.Date)),
                                                                                        grp.Key.Hostname,
                                                                                        grp.Key.Date)).ToList();

                        if (summaries != null && summaries.Count > 0)
                        {
                            Logger.Info(string.Format("Updating Patch Device Summay table with {0} patch summaries.", summaries.Count), TraceCategory);
                            
                            // Each summary is stored through AddPatchDeviceSummary, which opens
                            // its own repository per item. A fault from one item stops the rest
                            // and lands in the catch below.
                            summaries.ForEach(item => AddPatchDeviceSummary(tenantName, item));

                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged at Info level rather than Error, and not re-thrown.
                Logger.Info("Exception occured when updating patches summary table: {0}", TraceCategory, e.ToString());                
            }
            //repository data is not changed, return false so we do not re-read all the data again
            Logger.Info("UpdatePatchesSummariesForTenant <<", TraceCategory);
            // Reached when there are no new records, when the record count matches the single
            // stored row, when grouping yields nothing, or after an exception.
            return false;
        }

        /// <summary>
        /// Returns the repository's last summary date for the tenant. The MinValue initialiser is
        /// always overwritten on success, because a repository failure is re-thrown rather than
        /// returned.
        /// </summary>
        public DateTime GetLastPatchSummaryDate(string tenantName)
        {
            DateTime retVal = DateTime.MinValue;

            Logger.Info("GetLastPatchSummaryDate >>", TraceCategory);

            try
            {
                using (IPatchSummaryReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchSummaryReportingRepo>(tenantName))
                {
                    retVal = repo.GetLastPatchSummaryDate();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }


            Logger.Info("GetLastPatchSummaryDate <<", TraceCategory);

            return retVal;
        }

        /// <summary>
        /// Passes the device name through to the repository and returns its tuple as is. This
        /// method applies no role or device permission check.
        /// </summary>
        public Tuple<DateTime, string> GetLastScanDateAndVersion(string device, String tenantName)
        {
            Tuple<DateTime, string>  retVal = null;

            Logger.Info("GetLastScanDateAndVersion >>", TraceCategory);

            try
            {
                using(IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                {
                    retVal = repo.GetLastScanDateAndVersion(device);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }

            Logger.Info("GetLastScanDateAndVersion <<", TraceCategory);

            return retVal;
        }

        /// <summary>
        /// Returns the descriptions of the first record matching the search together with all
        /// matching records after approval checks. A null search only logs a warning and returns
        /// null instead of raising a fault.
        /// </summary>
        public Tuple<List<PatchDescription>, List<PatchInfo>> GetPatchesInfo(PatchSearch patchSearch)
        {
            Tuple<List<PatchDescription>, List<PatchInfo>> results = null;
            PatchInfo firstPatchInfo = null;
            List<PatchInfo> patchesInfo = new List<PatchInfo>();

            if (patchSearch != null)
            {
                Logger.Info("GetPatchesInfo: Date [{0}], Title [{1}] >>", TraceCategory, patchSearch.PatchDate, patchSearch.PatchTitle);

                try
                {
                    // The first record and the full list are read through two separate repository
                    // instances, each disposed before the next step.
                    using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>())
                    {
                        firstPatchInfo = repo.GetFirstPatchInfo(patchSearch);
                    }

                    using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>())
                    {
                        // The tenant for the approval checks comes from the authenticated user,
                        // because this method takes no tenant argument.
                        patchesInfo = PerformApprovalChecks(repo.GetPatchesInfo(patchSearch), RepoFactory.GetTenantNameForAuthenticatedUser());
                    }

                    // Item1 is null when no first record matched; Item2 is the checked list, which
                    // PerformApprovalChecks never returns as null.
                    results = new Tuple<List<PatchDescription>, List<PatchInfo>>(
                        (firstPatchInfo == null) ? null : firstPatchInfo.Descriptions,
                        patchesInfo);
                }
                catch (Exception e)
                {
                    Logger.Error("GetPatchesInfo: Failed with [{0}]", TraceCategory, e.ToString());
                    throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
                }
            }
            else
            {
                Logger.Warn("GetPatchesInfo: Empty data provided", TraceCategory);
            }

            Logger.Info("GetPatchesInfo: <<", TraceCategory);

            return results;
        }

        /// <summary>
        /// Returns the first record matching the search exactly as stored. No approval check is
        /// applied, so Approved or Ignored overlays never appear here.
        /// </summary>
        public PatchInfo GetPatchInfo(PatchSearch patchSearch)
        {
            PatchInfo retVal = null;

            Logger.Info("GetPatchInfo >>", TraceCategory);

            try
            {
                using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>())
                {
                    retVal = repo.GetFirstPatchInfo(patchSearch);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }


            Logger.Info("GetPatchInfo <<", TraceCategory);

            return retVal;
        }

        /// <summary>
        /// Gets patch info for the patch search (title and date) and the device (host name)
        /// </summary>
        /// <param name="patchSearch">Patch search</param>
        /// <param name="hostname">device hostname</param>
        public PatchInfo GetPatchInfoForDevice(PatchSearch patchSearch, String hostname)
        {
            PatchInfo retVal = null;

            Logger.Info("GetPatchInfoForDevice: >>", TraceCategory);

            try
            {
                using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>())
                {
                    // Looks up a single record by the hash of title, hostname and patch date. A
                    // null patchSearch throws a NullReferenceException here, which the handler
                    // below returns as ErrorReadingData.
                    retVal = repo.GetPatchInfo(PatchInfo.GenerateHash(patchSearch.PatchTitle, hostname, patchSearch.PatchDate));
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }


            Logger.Info("GetPatchInfoForDevice: <<", TraceCategory);

            return retVal;
        }

        public List<PatchInfo> GetPatchesInfoForDevice(String hostname)
        {
            List<PatchInfo> retVal = null;

            Logger.Info("GetPatchInfoDevice >>", TraceCategory);

            try
            {
                using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>())
                {
                    // Returns all records for one hostname after approval checks, with the tenant
                    // resolved from the authenticated user.
                    retVal = PerformApprovalChecks(repo.GetPatchesInfo(hostname), RepoFactory.GetTenantNameForAuthenticatedUser());
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }


            Logger.Info("GetPatchInfoDevice <<", TraceCategory);

            return retVal;
        }

        /// <summary>
        /// Collects records for every device in a configuration group, using each device's
        /// FriendlyName as the hostname for the repository query. Returns null when the group
        /// lookup yields null, and an empty list for a group with no devices.
        /// </summary>
        public List<PatchInfo> GetPatchesInfoForGroup(String groupGuid)
        {
            List<PatchInfo> retVal = null;

            Logger.Info("GetPatchInfoForGroup >>", TraceCategory);

            try
            {
                string tenantName = RepoFactory.GetTenantNameForAuthenticatedUser();
                // Device data comes from the shared cached client, and one repository instance
                // serves the queries for all devices of the group.
                CSDevices deivceCache = CsCache.GetDevices(tenantName);
                IEnumerable<Device> devices = deivceCache.GetDevicesForGroup(groupGuid);

                if (devices != null)
                {
                    retVal = new List<PatchInfo>();
                    using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>())
                    {
                        foreach (Device device in devices)
                            retVal.AddRange(PerformApprovalChecks(repo.GetPatchesInfo(device.FriendlyName), tenantName));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }


            Logger.Info("GetPatchInfoForGroup <<", TraceCategory);

            return retVal;
        }

        /// <summary>
        /// Convenience overload that passes an empty tenant name to the main overload.
        /// </summary>
        public void AddPatchesInfo(List<PatchInfo> patchInfoes, bool append)
        {
            AddPatchesInfo(string.Empty, patchInfoes, append);
        }

        /// <summary>
        /// Stores one scan's records for a single host: new hashes are added, known hashes are
        /// updated, and when append is false older records for that host are deleted. Any failure,
        /// including the multiple-hostname fault, is replaced by an AddPatchesInfoFailure fault
        /// that carries no message.
        /// </summary>
        public void AddPatchesInfo(string tenantName, List<PatchInfo> patchInfoes, bool append)
        {
            Logger.Info("AddPatchesInfo >>", TraceCategory);

            try
            {
                //Fast check to make sure all the information is the same -> same refresh so same requested date
                int count = patchInfoes.GroupBy(a => a.Hostname).Count();
                // An empty list gives a count of 0 and is rejected here too. Example: three
                // records for two hosts give 2 and are rejected.
                if (count != 1)
                {
                    Logger.Error("AddPatchesInfo: Found [{0}] different hostnames, only one hostname in list is supported for this method call", TraceCategory, count);
                    throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.AddPatchesInfoFailure), "Multiple hostnames found in list. This is not supported");
                }

                String hostname = patchInfoes.First().Hostname;
                Logger.Info("AddPatchesInfo: Adding patches info for [{0}]", TraceCategory, hostname);

                using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                {
                    List<PatchInfo> patchesToUpdate = new List<PatchInfo>();
                    List<PatchInfo> patchesToAdd = new List<PatchInfo>();

                    foreach (PatchInfo item in patchInfoes)
                    {
                        //Check existance
                        PatchInfo pi = repo.GetPatchInfo(item.Hash);

                        // A record seen for the first time gets its found date from this scan's
                        // date.
                        if (pi == null)
                        {
                            item.FoundDate = item.ScanDate;
                            patchesToAdd.Add(item);
                        }
                        else
                        {
                            //Store the id required for updates
                            item.Id = pi.Id;
                            // For known records the stored Id, found date and installed date
                            // replace whatever the incoming record carries, so a rescan cannot
                            // reset them.
                            item.FoundDate = pi.FoundDate;
                            item.InstalledDate = pi.InstalledDate;

                            patchesToUpdate.Add(item);
                        }
                    }

                    // Adds and updates run before the deletion below. Updated rows then carry this
                    // batch's scan dates and fall outside the older-than filter.
                    if (patchesToAdd.Count > 0)
                    {
                        patchesToAdd.ForEach(patch => repo.Add(patch));
                    }

                    if (patchesToUpdate.Count > 0)
                    {
                        patchesToUpdate.ForEach(patch => repo.Update(patch, patch.Id));
                    }

                    //Check if we have to guess the exact date for removing already dealt with data
                    if (!append)
                    {
                        //Find the oldest date
                        DateTime minScanDate = patchInfoes.Min(patch => patch.ScanDate);

                        // Stays empty if the DNS lookup fails, so then only the plain hostname is
                        // used for matching.
                        string hostFQDN = string.Empty;
                        //Get the FQDN form hostname
                        try
                        {
                            // Resolves the full DNS name, because stored records for the same
                            // machine may have been saved under either form of its name.
                            hostFQDN = System.Net.Dns.GetHostEntry(hostname).HostName;
                            Logger.Info(string.Format("GetPatchesInfo [GetHostEntry({0}) => {1}", hostname, hostFQDN), TraceCategory);
                        }
                        catch (Exception ex)
                        {
                            Logger.Info(string.Format("GetPatchesInfo [GetHostEntry({0}) => exception: {1}", hostname, ex.ToString()), TraceCategory);
                        }

                        //Scan the manage for mobile devices (offline logic)
                        //FQDN could be valid but hostname are still the same
                        IEnumerable<PatchInfo> foundPatches = repo.GetAll(patch => (patch.ScanDate < minScanDate) &&
                                                                                    (((patch.Hostname.ToUpper() == hostname.ToUpper()) ) ||
                                                                                    (patch.Hostname.ToUpper() == hostFQDN.ToUpper())));

                        // Deletes by hash every record for this host, under either name and
                        // compared case-insensitively, whose scan date is earlier than the oldest
                        // scan date in this batch. Example: a batch scanned at 10:00 and 10:05
                        // removes everything for the host scanned before 10:00.
                        if (foundPatches != null)
                        {
                            Logger.Info("AddPatchesInfo: Deleting records older than [{0}]", TraceCategory, minScanDate.ToString());
                            //Remove all the non required records for the specified hostname
                            repo.DeletePatchesInfo(foundPatches.Select(a => a.Hash).ToList());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("AddPatchesInfo: Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.AddPatchesInfoFailure));
            }

            Logger.Info("AddPatchesInfo: <<", TraceCategory);
        }

        /// <summary>
        /// Adds one device summary in its own repository scope. Failures become
        /// ErrorUpdatingPatchManagement faults without the original message.
        /// </summary>
        public void AddPatchDeviceSummary(String tenantName, PatchDeviceSummary patchSummary)
        {
            Logger.Info("AddPatchSummary >>", TraceCategory);

            try
            {
                using (IPatchSummaryReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchSummaryReportingRepo>(tenantName))
                {
                    repo.Add(patchSummary);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorUpdatingPatchManagement));
            }

            Logger.Info("AddPatchSummary <<", TraceCategory);
        }

        /// <summary>
        /// Updates each search target in order through UpdatePatchStatus. Each update commits in
        /// its own repository, so a failure stops the remaining items but keeps the ones already
        /// done. Faults such as RecordNotFound are re-thrown unchanged.
        /// </summary>
        public void UpdatePatchesStatus(String tenantName, String hostname, PatchStatus status, List<PatchSearch> patchesToSearch)
        {
            Logger.Info("UpdatePatchesStatusPatches >>", TraceCategory);

            try
            {
                patchesToSearch.ForEach(patchToSearch =>
                    {
                        UpdatePatchStatus(tenantName, hostname, status, patchToSearch);
                    });
            }
            catch (FaultException e)
            {
                Logger.Error("Failed with Fault [{0}]", TraceCategory, e.ToString());
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorUpdatingPatchManagement), e.Message);
            }

            Logger.Info("UpdatePatchesStatusPatches <<", TraceCategory);
        }

        /// <summary>
        /// Finds the record by the hash of title, hostname and patch date, then applies the status.
        /// TranslatePatchAccordingToStatus throws RecordNotFound for a missing record before
        /// patchInfo.Id is read.
        /// </summary>
        public void UpdatePatchStatus(String tenantName, String hostname, PatchStatus status, PatchSearch patchToSearch)
        {
            Logger.Info("UpdatePatchStatusPatch >>", TraceCategory);

            try
            {
                using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                {
                    PatchInfo patchInfo = repo.GetPatchInfo(PatchInfo.GenerateHash(patchToSearch.PatchTitle, hostname, patchToSearch.PatchDate));
                    TranslatePatchAccordingToStatus(status, patchInfo);

                    repo.Update(patchInfo, patchInfo.Id);
                }
            }
            catch (FaultException e)
            {
                Logger.Error("Failed with Fault [{0}]", TraceCategory, e.ToString());
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorUpdatingPatchManagement), e.Message);
            }

            Logger.Info("UpdatePatchStatusPatch <<", TraceCategory);
        }

        /// <summary>
        /// Same sequential behaviour as the search-based overload, but each item is already a
        /// record hash. The hostname is passed along, but the lookup below uses only the hash.
        /// </summary>
        public void UpdatePatchesStatus(string tenantName, String hostname, PatchStatus status, List<string> hashes)
        {
            Logger.Info("UpdatePatchStatusHashes >>", TraceCategory);

            try
            {
                hashes.ForEach(hash =>
                    {
                        UpdatePatchStatus(tenantName, hostname, status, hash);
                    });
            }
            catch (FaultException e)
            {
                Logger.Error("Failed with Fault [{0}]", TraceCategory, e.ToString());
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorUpdatingPatchManagement), e.Message);
            }

            Logger.Info("UpdatePatchStatusHashes <<", TraceCategory);
        }

        /// <summary>
        /// Looks up the record directly by hash. RecordNotFound from the status translation is
        /// re-thrown to the caller unchanged.
        /// </summary>
        public void UpdatePatchStatus(string tenantName, String hostname, PatchStatus status, String hash)
        {
            Logger.Info("UpdatePatchStatusHash >>", TraceCategory);

            try
            {
                using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                {
                    PatchInfo patchInfo = repo.GetPatchInfo(hash);
                    TranslatePatchAccordingToStatus(status, patchInfo);

                    repo.Update(patchInfo, patchInfo.Id);
                }
            }
            catch (FaultException e)
            {
                Logger.Error("Failed with Fault [{0}]", TraceCategory, e.ToString());
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorUpdatingPatchManagement), e.Message);
            }

            Logger.Info("UpdatePatchStatusHash <<", TraceCategory);
        }

        /// <summary>
        /// Report query that System or SuperUser callers run on behalf of another user, identified
        /// by reportOriginatorGuid. That user must be allowed to generate reports for the tenant.
        /// Records are limited to that user's permitted devices, narrowed further by
        /// deviceHostNames when given. Faults pass through unchanged; other exceptions become
        /// Unknown.
        /// </summary>
        public IEnumerable<PatchInfo> GetPatchesStatusForReporting(IEnumerable<LANDETRO.SEP.Store.Base.Utility.SearchDateFilter> dateFilters, string tenantName, string reportOriginatorGuid, IEnumerable<string> deviceHostNames)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.TenantNameMissing), "Tenant name must not be empty!");
            }

            if (string.IsNullOrEmpty(reportOriginatorGuid))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ReportOriginatorGuidMissing), "Report Originator GUID must not be empty!");
            }

            // Starts as an empty list, so when no device is permitted the caller gets an empty
            // result rather than null.
            IEnumerable<PatchInfo> results = new List<PatchInfo>();

            Logger.Info("GetPatchesStatusForReporting: >>", TraceCategory);

            try
            {
                //Check if it's system and super user or return claims and tenants that
                //the user has access to
                if (Thread.CurrentPrincipal.IsInRole(SEPRoles.System) || Thread.CurrentPrincipal.IsInRole(SEPRoles.SuperUser))
                {
                    Logger.Info("GetPatchesStatusForReporting: Generating reporting for tenant {0} on behalf of user with GUID {1}.", TraceCategory, tenantName, reportOriginatorGuid);
                    // Authorisation is checked for the originator, not for the calling principal,
                    // which has already passed the role check.
                    if (ContractServiceBase.UserCanGenerateReports(tenantName, reportOriginatorGuid) == false)
                    {
                        Logger.Warn("GetPatchesStatusForReporting: User with GUID {0} does not have permission to generate reports for tenant {1}!", TraceCategory, reportOriginatorGuid, tenantName);
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));
                    }

                    IEnumerable<string> devicesWithPermission = GetAvailableDevicesWithPermissionForReporting(tenantName, reportOriginatorGuid);

                    if (deviceHostNames != null && deviceHostNames.Any())
                    {
                        // Example: permitted A, B, C and requested B, D leave only B. Intersect
                        // uses the default string comparison, so hostnames must match in case. A
                        // null or empty request keeps the full permitted set.
                        devicesWithPermission = devicesWithPermission.Intersect(deviceHostNames);
                    }

                    if (devicesWithPermission != null && devicesWithPermission.Any())
                    {
                        using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                        {
                            results = PerformApprovalChecks(repo.GetPatchesInfoForReporting(dateFilters, devicesWithPermission), tenantName);
                        }
                    }
                    else
                    {
                        Logger.Warn("GetPatchesStatusForReporting: User does not have access to any device", TraceCategory);
                    }
                }
                else
                {
                    // Non-privileged callers are rejected outright; the log records the caller's
                    // identity name, while the fault message names the originator GUID.
                    Logger.Error("Only system and super users can trigger the generation of reports. (Call failed for user with GUID: {0}).", TraceCategory, Thread.CurrentPrincipal.Identity.Name);
                    throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));
                }
            }
            catch (FaultException e)
            {
                Logger.Error("GetPatchesStatusForReporting: Failed with [{0}]", TraceCategory, e.ToString());
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("GetPatchesStatusForReporting: Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), e.Message);
            }

            Logger.Info("GetPatchesStatusForReporting: <<", TraceCategory);

            return results;
        }

        /// <summary>
        /// This method will return all Patches by Status and make the necessary approval checks.
        /// </summary>
        public List<PatchInfo> GetPatchesByStatusForReporting(IEnumerable<LANDETRO.SEP.Store.Base.Utility.SearchDateFilter> dateFilters, PatchStatus patchStatus, string tenantName, string reportOriginatorGuid, IEnumerable<string> deviceHostNames)
        {
            // Same validation, authorisation and device narrowing as GetPatchesStatusForReporting,
            // with an extra status filter. In contrast, results start as null, so a caller with no
            // permitted devices gets null rather than an empty list.
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.TenantNameMissing), "Tenant name must not be empty!");
            }

            if (string.IsNullOrEmpty(reportOriginatorGuid))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ReportOriginatorGuidMissing), "Report Originator GUID must not be empty!");
            }

            List<PatchInfo> results = null;

            Logger.Info("GetPatchesByStatusForReporting: >>", TraceCategory);

            try
            {
                //Check if it's system and super user or return claims and tenants that
                //the user has access to
                if (Thread.CurrentPrincipal.IsInRole(SEPRoles.System) || Thread.CurrentPrincipal.IsInRole(SEPRoles.SuperUser))
                {
                    Logger.Info("GetPatchesByStatusForReporting: Generating reporting for tenant {0} on behalf of user with GUID {1}.", TraceCategory, tenantName, reportOriginatorGuid);
                    // The originator must be allowed to generate reports for this tenant, even
                    // though the caller is already System or SuperUser.
                    if (ContractServiceBase.UserCanGenerateReports(tenantName, reportOriginatorGuid) == false)
                    {
                        Logger.Warn("GetPatchesByStatusForReporting: User with GUID {0} does not have permission to generate reports for tenant {1}!", TraceCategory, reportOriginatorGuid, tenantName);
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));
                    }

                    IEnumerable<string> devicesWithPermission = GetAvailableDevicesWithPermissionForReporting(tenantName, reportOriginatorGuid);

                    if (deviceHostNames != null && deviceHostNames.Any())
                    {
                        // Narrows the permitted devices to the requested hostnames, using an
                        // exact, case-sensitive match.
                        devicesWithPermission = devicesWithPermission.Intersect(deviceHostNames);
                    }

                    if (devicesWithPermission != null && devicesWithPermission.Any())
                    {
                        using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                        {
                            results = PerformApprovalChecks(repo.GetPatchesByStatusForReporting(dateFilters, patchStatus, devicesWithPermission), tenantName);
                        }
                    }
                    else
                    {
                        Logger.Warn("GetPatchesByStatusForReporting: User does not have access to any device", TraceCategory);
                    }
                }
                else
                {
                    Logger.Error("GetPatchesByStatusForReporting: Only system and super users can trigger the generation of reports. (Call failed for user with GUID: {0}).", TraceCategory, Thread.CurrentPrincipal.Identity.Name);
                    throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), string.Format("User with GUID {0} is not authorized to generate reports.", reportOriginatorGuid));
                }
            }
            catch (FaultException e)
            {
                Logger.Error("GetPatchesByStatusForReporting: Failed with [{0}]", TraceCategory, e.ToString());
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("GetPatchesByStatusForReporting: Failed with [{0}]", TraceCategory, e.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), e.Message);
            }

            Logger.Info("GetPatchesByStatusForReporting: <<", TraceCategory);

            return results;
        }

        #region Private Methods

        /// <summary>
        /// Deletes all stored records for each distinct hostname in the list, using one repository
        /// for the tenant. Example: five records across two hosts cause two device deletions.
        /// </summary>
        private void DeleteExistingDataForDevices(List<PatchInfo> patchInfo, String tenantName)
        {
            using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
            {
                patchInfo.Select(patch => patch.Hostname).Distinct().ToList().ForEach(hostname =>
                    {
                        repo.DeletePatchesInfoForDevice(hostname);
                    });
            }
        }

        /// <summary>
        /// Applies a manually requested status to a stored record. Installed stamps InstalledDate
        /// with the local time on every call. Failed sets FailedDate only the first time, so
        /// repeated failures keep the first date. Unlike ChangePatchStatus, this sets the status
        /// directly, so a Failed record can be moved to any status here.
        /// </summary>
        private void TranslatePatchAccordingToStatus(PatchStatus status, PatchInfo patchInfoStored)
        {
            if (patchInfoStored == null)
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.RecordNotFound), "Record does not exist whilst attempt to update");
            }

            if (status == PatchStatus.Installed)
            {
                patchInfoStored.InstalledDate = DateTime.Now;
            }

            if (status == PatchStatus.Failed)
            {
                if (!patchInfoStored.FailedDate.HasValue) patchInfoStored.FailedDate = DateTime.Now;
            }

            patchInfoStored.Status = status;
        }

        /// <summary>
        /// Overlay rule used by the approval checks: a Failed record keeps Failed unless the new
        /// status is Ignored. Example: Failed plus Approved stays Failed, while Failed plus Ignored
        /// becomes Ignored.
        /// </summary>
        private void ChangePatchStatus(PatchInfo patchInfo, PatchStatus status)
        {
            // if the patch already FAILED and the status could be changed into 'APPROVED' (when the policy is changed), 
            // this will force it back to 'FAILED', because no SW can tell what is the exact error message, otherwise it will always re-try to install this patch
            if (patchInfo.Status == PatchStatus.Failed && status != PatchStatus.Ignored)
            {
                return;
            }
            patchInfo.Status = status;
        }
        #endregion

        #region client side
        /// <summary>
        /// Copies every record and, for Missing or Failed ones only, applies device or policy
        /// approvals. Devices, groups and effective policies are fetched from the cached client
        /// once per call and reused for every record. Records whose hostname matches no device, or
        /// whose device's parent group is not found, keep their stored status.
        /// </summary>
        private List<PatchInfo> PerformApprovalChecks(IEnumerable<PatchInfo> patchesStatus, String tenantName)
        {
            Logger.Info("PerformApprovalChecks tenantName={0} >>", TraceCategory, tenantName);
            // create copy so that any modification we make here is not persisted in the store
            if (patchesStatus == null)
            {
                Logger.Info("PerformApprovalChecks tenantName={0}, patchesStatus is NULL.", TraceCategory, tenantName);
                // Null input yields an empty list, so callers always receive a list.
                return new List<PatchInfo>();
            }

            CSDevices allDevices = CsCache.GetDevices(tenantName);
            CSGroups allGroups = CsCache.GetGroups(tenantName);
            IReadOnlyDictionary<string, PatchManagementPolicy[]> allPolicies = CsCache.GetPolicies(tenantName).GetEffectivePolicies<PatchManagementPolicy>();
            // The status changes below apply to these new PatchInfo objects, not to the objects
            // the repository returned.
            List<PatchInfo> results = patchesStatus.Select(patch => new PatchInfo(patch)).ToList();
            foreach (PatchInfo patchInfo in results)
            {
                if ((patchInfo.Status == PatchStatus.Missing) ||
                        (patchInfo.Status == PatchStatus.Failed))
                {
                    var device = allDevices.FindDeviceByName(patchInfo.Hostname);
                    if (device != null)
                    {
                        var group = allGroups.FindGroup(device.ParentGuid);
                        if (group != null)
                        {
                            CheckPatchStatus(patchInfo, device, group, allPolicies);
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// A device-level action for this patch title and date takes precedence. Otherwise the
        /// group's single effective policy decides through vendor and application approvals.
        /// Records with no matching rule keep their status.
        /// </summary>
        private void CheckPatchStatus(PatchInfo patchInfo, Device device, Group deviceGroup, IReadOnlyDictionary<string, PatchManagementPolicy[]> allPolicies)
        {
            var actionFromDevice = device.GetEffectiveActionForPatch(patchInfo.Title, patchInfo.Date, deviceGroup);
            if (actionFromDevice != null)
            {
                // The device-level action is applied through the same Failed-preserving overlay as
                // policy actions.
                ChangePatchStatus(patchInfo, actionFromDevice.Value);
            }
            else
            {
                PatchManagementPolicy[] effectivePolicies;

                // Policies are keyed by the device's parent group GUID; a missing key leaves
                // effectivePolicies null.
                allPolicies.TryGetValue(device.ParentGuid, out effectivePolicies);            

                // Zero or several effective policies both end the check with the same warning, so
                // the status stays as stored.
                if ((effectivePolicies == null) || (effectivePolicies.Length != 1))
                {
                    Logger.Warn("GetPatchesStatus: Multiple policies per group is not supported", TraceCategory);
                    return;
                }
                PatchManagementPolicy policy = effectivePolicies[0];       


                // A null policy, or auto approvals not set to true, leaves the status unchanged.
                if (policy?.EnableAutoApprovals != true)
                {
                    return;
                }
                // Vendor and application are matched by exact name. A missing vendor or
                // application means the policy has no rule for this patch.
                var vendor = policy.VendorApprovals.Find(policyVendor => policyVendor.Name == patchInfo.Vendor);
                var application = vendor?.Applications.Find(app => app.Name == patchInfo.Application);
                if (application == null)
                {
                    return;
                }
                // A major version upgrade uses the service pack action whatever its update type.
                if (patchInfo.IsMajorVersionUpgrade)
                {
                    ChangePatchStatus(patchInfo, application.ServicePacksAction);
                    return;
                }
                // An update type other than the three listed leaves the status unchanged.
                switch (patchInfo.UpdateType)
                {
                    case PatchUpdateType.SecurityUpdate:
                        ChangePatchStatus(patchInfo, application.SecurityUpdatesAction);
                        break;
                    case PatchUpdateType.NonSecurityUpdate:
                        ChangePatchStatus(patchInfo, application.NonSecurityUpdatesAction);
                        break;
                    case PatchUpdateType.ServicePack:
                        ChangePatchStatus(patchInfo, application.ServicePacksAction);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps Ignore to Ignored and Approve to Approved. Any other action leaves the status
        /// alone, and both mappings still keep Failed unless the result is Ignored.
        /// </summary>
        private void ChangePatchStatus(PatchInfo patchInfo, ApprovalAction approval)
        {
            if (approval == ApprovalAction.Ignore)
                ChangePatchStatus(patchInfo, PatchStatus.Ignored);
            else if (approval == ApprovalAction.Approve)
                ChangePatchStatus(patchInfo, PatchStatus.Approved);
        }
#endregion

        /// <summary>
        /// Counts matching patches with the same role and device permission rules as
        /// GetPatchesByStatus, but without approval checks, so the count reflects stored statuses.
        /// Its log lines reuse both the GetPatchesByStatus label and its own label.
        /// </summary>
        public int GetPatchCountBytStatus(DateTime startDate, DateTime endDate, PatchStatus patchStatus, String tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.TenantNameMissing), "Tenant name must not be empty!");
            }

            // -1 is returned when a non-privileged user has no permitted devices, which tells that
            // case apart from a real count of zero.
            int result = -1;

            Logger.Info("GetPatchesByStatus: >>", TraceCategory);

            try
            {
                //Check if it's system and super user or return claims and tenants that
                //the user has access to
                if (Thread.CurrentPrincipal.IsInRole(SEPRoles.System) || Thread.CurrentPrincipal.IsInRole(SEPRoles.SuperUser))
                {
                    Logger.Info("GetPatchCountBytStatus: Returning all data as System or SuperUser found", TraceCategory);

                    using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                    {
                        // The null device filter gives the privileged, unfiltered count.
                        result = repo.GetPatchCount(startDate, endDate, patchStatus, null);
                    }
                }
                else
                {
                    SEPFormsIdentity identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
                    if (identity != null)
                    {
                        IList<string> devicesWithPermission = GetAvailableDevicesWithPermission(tenantName, identity);
                        if (devicesWithPermission != null && devicesWithPermission.Count > 0)
                        {
                            Logger.Info("GetPatchCountBytStatus: User has access to [{0}] devices", TraceCategory, devicesWithPermission.Count);
                            using (IPatchInfoReportingRepo repo = RepoFactory.GetRepoForTenant<IPatchInfoReportingRepo>(tenantName))
                            {
                                result = repo.GetPatchCount(startDate, endDate, patchStatus, devicesWithPermission.ToArray());
                            }
                        }
                        else
                        {
                            Logger.Warn("GetPatchCountBytStatus: User does not have access to any device", TraceCategory);
                        }
                    }
                    else
                    {
                        Logger.Error("GetPatchCountBytStatus: User's identity is not as expected. Can not work out authorization claims", TraceCategory);
                        throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unauthorized), "User is not properly authenticated");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("GetPatchCountBytStatus: Failed with [{0}]", TraceCategory, e.ToString());
                // As in the other readers, the Unauthorized fault from inside the try also ends up
                // here and is returned as ErrorReadingData with its message.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), e.Message);
            }

            Logger.Info("GetPatchCountBytStatus: <<", TraceCategory);

            return result;
        }
    }
}
