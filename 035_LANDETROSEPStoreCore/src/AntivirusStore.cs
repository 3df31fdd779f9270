/*
 * Serves antivirus data over WCF: threat entries, per-location and per-status counts, endpoint
 * metadata and daily device summaries. Each data method opens a repository from RepoFactory in a
 * using block, makes one call on it, and on any exception logs the full text and rethrows a
 * FaultException<SEPStoreException> carrying only the message. The overloads without tenantName
 * call GetRepoForTenant with no argument, and those with tenantName pass it through. The only
 * state shared between calls is the lazily created CsClient, which the group-reporting method uses
 * to turn group names into device names. GetAntivirusSummary does the only real computation here:
 * it sums per-device rows per calendar day and fills gaps between days.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.NotificationServices.Base;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.Store.API;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
using LANDETRO.SEP.Store.Repo;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace LANDETRO.SEP.Store.Core
{
    public class AntivirusStore : WCFServiceBase, IAntivirusStore
    {
        /// <summary>
        /// Lock object for this instance, used only to guard the one-time creation of csCache.
        /// </summary>
        private object lck = new object();
        public AntivirusStore()
        {
            
        }

        /// <summary>
        /// Stays null until CsCache is first read. Once set it is never reset or replaced in this
        /// class.
        /// </summary>
        private CsClient csCache;
        public CsClient CsCache
        {
            get
            {
                // Both the null check and the creation happen under the lock, so two threads
                // reading CsCache for the first time at once cannot each create a CsClient.
                lock (lck)
                {
                    if (csCache == null)
                    {
                        csCache = new CsClient();
                    }
                }
                // Read outside the lock. By this point the field has been assigned, either by this
                // call or by an earlier one.
                return csCache;
            }
        }

        /// <summary>
        /// Initialize the store service
        /// </summary>
        /// <param name="configDir"></param>
        public override bool Init(string configDir)
        {
            // Set before base.Init so the category is in place for the category-tagged logging
            // every method does. The result of base.Init is returned unchanged.
            TraceCategory = "StoreAntivirus";        
            return base.Init(configDir);
        }

        #region IAntivirusStore Members

        /// <summary>
        /// Adds antivirus entry to the store
        /// </summary>
        /// <param name="entry"></param>
        public void AddEntry(AntivirusEntry entry)
        {
            // Each method writes an entry and an exit Info line. The exit line is written only on
            // success, because the catch block always rethrows.
            Logger.Info("AddEntry >>", TraceCategory);

            try
            {
                // With no argument, which tenant the repo serves is decided by RepoFactory. The
                // using disposes the repo before the catch block runs, even when the call throws.
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>())
                {  
                    repo.StoreAntivirusEntry(entry);                  
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                // Write failures are reported as ErrorStoringAntivirus so that clients can tell them
                // apart from read failures, which use ErrorReadingData. The full exception goes only
                // to the log, and the fault carries just the message.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorStoringAntivirus), ex.Message);
            }
            Logger.Info("AddEntry <<", TraceCategory);
        }

        /// <summary>
        /// Gets the virus information
        /// </summary>
        /// <param name="sortField">The field to sort by</param>
        /// <param name="ascending">Sort ascending</param>
        /// <param name="pageNumber">Page number. (1 based)</param>
        /// <param name="pageSize">Page size</param>
        /// <returns></returns>
        public List<AntivirusEntry> GetAntivirusEntries(AntivirusFilter filter, AntivirusEntryType sortField, bool ascending, int pageNumber, int pageSize)
        {
            // Filter, sort and paging values go to the repo unchanged. Nothing here checks
            // pageNumber or pageSize, so their range rules belong to the repo.
            Logger.Info("GetAntivirusEntries >>", TraceCategory);

            // Starts as null and is replaced by whatever the repo returns. A null from the repo
            // reaches the caller as null.
            List<AntivirusEntry> list = null;

            try
            {
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>())
                {
                    list = repo.GetAntivirusEntries(filter, sortField, ascending, pageNumber, pageSize);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                // All read operations report failures as ErrorReadingData. Only write methods use
                // a different error type.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetAntivirusEntries <<", TraceCategory);

            return list;
        }

        /// <summary>
        /// Get status for a given threat
        /// </summary>
        /// <param name="threatName"></param>
        /// <returns></returns>
        public Dictionary<StorageLocation, int> GetThreatStatusForThreat(string threatName)
        {
            Logger.Info("GetThreatStatusForThreat >>", TraceCategory);
            Dictionary<StorageLocation, int> list = null;

            try
            {
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>())
                {
                    // Calls the name-taking overload of GetThreatStatus. GetThreatStatus() below
                    // calls the no-argument overload, so both methods return counts keyed by
                    // StorageLocation.
                    list = repo.GetThreatStatus(threatName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatStatusForThreat <<", TraceCategory);

            return list;
        }
 
        /// <summary>
        /// Get threat info for a threat by id
        /// </summary>
        /// <param name="daldarioId"></param>
        /// <returns></returns>
        public Tuple<AntivirusEntry, DateTime, DateTime> GetThreatInfo(string daldarioId)
        {
            Logger.Info("GetThreatInfo >>", TraceCategory);
            Tuple<AntivirusEntry, DateTime, DateTime> list = null;

            try
            {
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>())
                {
                    // The tuple is returned exactly as the repo builds it. The meaning of its two
                    // DateTime values is set by the repo.
                    list = repo.GetThreatInfo(daldarioId);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatInfo <<", TraceCategory);

            return list;
        }

        /// <summary>
        /// Gets the threat status
        /// </summary>
        /// <returns></returns>
        public Dictionary<StorageLocation, int> GetThreatStatus()
        {
            Logger.Info("GetThreatStatus >>", TraceCategory);
            Dictionary<StorageLocation, int> list = null;

            try
            {
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>())
                {
                    // No-argument overload of the repo call, returning counts per StorageLocation
                    // with no filter on threat name.
                    list = repo.GetThreatStatus();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatStatus <<", TraceCategory);

            return list;
        }

        /// <summary>
        /// Gets the threat severity numbers
        /// </summary>
        /// <returns></returns>
        public Dictionary<ObjectStatus, int> GetThreatSeverity()
        {
            Logger.Info("GetThreatSeverity >>", TraceCategory);
            Dictionary<ObjectStatus, int> list = null;

            try
            {
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>())
                {
                    // Counts are keyed by ObjectStatus, and the dictionary is passed on as
                    // returned by the repo.
                    list = repo.GetThreatSeverity();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatSeverity <<", TraceCategory);

            return list;
        }

        /// <summary>
        /// Turns group names into device friendly names through the configuration-service client
        /// for tenantName, then loads metadata for those devices from that tenant's metadata repo.
        /// Failures in either step are reported as ErrorReadingData.
        /// </summary>
        public List<AntivirusMetadata> GetMetaDataForGroupsForReporting(List<string> groups, String tenantName)
        {
            Logger.Info("GetMetaDataForGroupsForReporting: >>", TraceCategory);
            List<AntivirusMetadata> result;
           
            try
            {
                // Stays null when groups is null, so the repo then receives null rather than an
                // empty list. An empty groups list gives an empty device list instead. How the
                // repo treats null versus empty is up to the repo.
                List<string> devices = null;
                if (groups != null)
                {
                    devices = new List<string>();
                    foreach (string g in groups)
                    {
                        // Fetched once for each group, always for the same tenantName. The device
                        // set is read through the shared CsCache client.
                        CSDevices tenantDevices = CsCache.GetDevices(tenantName);
                        // A tenant with no device data, or a group with no device list, adds
                        // nothing and raises no error. Such groups drop out of the result without
                        // notice.
                        if (tenantDevices != null)
                        {
                            var d = tenantDevices.GetDevicesForGroup(g);
                            if (d != null)
                            {
                                // Names are added without removing duplicates. If groups A and B
                                // both contain "pc1", devices becomes ["pc1", "pc1"].
                                devices.AddRange(d.Select(device => device.FriendlyName));
                            }
                        }
                    }
                }
              
                using (IAntivirusMetadataRepo repo = RepoFactory.GetRepoForTenant<IAntivirusMetadataRepo>(tenantName))
                {
                    // ToList runs inside the using, so any deferred enumeration finishes before
                    // the repo is disposed.
                    result = repo.GetMetaDataForDevices(devices).ToList();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetMetaDataForGroupsForReporting <<", TraceCategory);
            return result;
        }

        /// <summary>
        /// Gets meta data for the given endpoint if one exists
        /// </summary>
        /// <param name="hostname"></param>
        /// <returns></returns>
        public Base.Data.AntivirusMetadata GetMetaData(string hostname)
        {
            // The hostname is logged on entry. The returned value comes straight from the repo,
            // including when no metadata is found.
            Logger.Info("GetMetaData: For [{0}]  >>", TraceCategory, hostname);
            Base.Data.AntivirusMetadata metadata;

            try
            {
                using (IAntivirusMetadataRepo repo = RepoFactory.GetRepoForTenant<IAntivirusMetadataRepo>())
                {
                    metadata = repo.GetMetaData(hostname);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            } 

            Logger.Info("GetMetaData <<", TraceCategory);
            return metadata;
        }

        /// <summary>
        /// Updates the timestamp for the specific endpoint. If endpoint entry does not exist, the value will be ignored.
        /// </summary>
        /// <param name="dateType"></param>
        /// <param name="newDate"></param>
        /// <param name="hostname"></param>
        public void TimestampUpdate(LANDETRO.SEP.Store.Base.AntivirusDateType dateType, DateTime newDate, string hostname)
        {         
            // TimestampUpdate passes its three arguments to the repo unchanged.
            Logger.Info("TimestampUpdate: For [{0}] with value [{1}] >>", TraceCategory, dateType, newDate);

            try
            {
                using (IAntivirusMetadataRepo repo = RepoFactory.GetRepoForTenant<IAntivirusMetadataRepo>())
                {
                    // If no metadata exists for hostname, the update is ignored rather than
                    // treated as an error, as stated in the summary above. Failures surface as
                    // Unknown, not a storage error type.
                    repo.UpdateTimestamp(dateType, newDate, hostname);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }

            Logger.Info("TimestampUpdate <<", TraceCategory);
        }

        #endregion

        #region IAntivirusStore Members (by Tenant Name)

        /// <summary>
        /// Adds antivirus entry to the store
        /// </summary>
        /// <param name="entry"></param>
        public void AddEntry(AntivirusEntry entry, string tenantName)
        {
            // The methods in this region mirror those above. The only difference is that
            // tenantName is passed to RepoFactory.GetRepoForTenant, which picks the tenant's
            // repository.
            Logger.Info("AddEntry >>", TraceCategory);

            try
            {
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    repo.StoreAntivirusEntry(entry);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                // Write failures keep ErrorStoringAntivirus, the same as the tenant-less AddEntry.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorStoringAntivirus), ex.Message);
            }
            Logger.Info("AddEntry <<", TraceCategory);
        }

        /// <summary>
        /// Gets the virus information
        /// </summary>
        /// <param name="sortField">The field to sort by</param>
        /// <param name="ascending">Sort ascending</param>
        /// <param name="pageNumber">Page number. (1 based)</param>
        /// <param name="pageSize">Page size</param>
        /// <returns></returns>
        public List<AntivirusEntry> GetAntivirusEntries(AntivirusFilter filter, AntivirusEntryType sortField, bool ascending, int pageNumber, int pageSize, String tenantName)
        {
            Logger.Info("GetAntivirusEntries >>", TraceCategory);

            List<AntivirusEntry> list = null;

            try
            {
                // The named tenant's repo is used. Filter, sort and paging are passed through
                // unchanged, as in the tenant-less overload.
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    list = repo.GetAntivirusEntries(filter, sortField, ascending, pageNumber, pageSize);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetAntivirusEntries <<", TraceCategory);

            return list;
        }


        /// <summary>
        /// Get status for a given threat
        /// </summary>
        /// <param name="threatName"></param>
        /// <returns></returns>
        public Dictionary<StorageLocation, int> GetThreatStatusForThreat(string threatName, String tenantName)
        {
            Logger.Info("GetThreatStatusForThreat >>", TraceCategory);
            Dictionary<StorageLocation, int> list = null;

            try
            {
                // Same name-filtered status lookup as above, run against the named tenant's repo.
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    list = repo.GetThreatStatus(threatName);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatStatusForThreat <<", TraceCategory);

            return list;
        }

        /// <summary>
        /// Get threat info for a threat by id
        /// </summary>
        /// <param name="daldarioId"></param>
        /// <returns></returns>
        public Tuple<AntivirusEntry, DateTime, DateTime> GetThreatInfo(string daldarioId, String tenantName)
        {
            Logger.Info("GetThreatInfo >>", TraceCategory);
            Tuple<AntivirusEntry, DateTime, DateTime> list = null;

            try
            {
                // Tuple is returned as the tenant's repo builds it.
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    list = repo.GetThreatInfo(daldarioId);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatInfo <<", TraceCategory);

            return list;
        }
       
        /// <summary>
        /// Gets the threat status
        /// </summary>
        /// <returns></returns>
        public Dictionary<StorageLocation, int> GetThreatStatus(String tenantName)
        {
            Logger.Info("GetThreatStatus >>", TraceCategory);
            Dictionary<StorageLocation, int> list = null;

            try
            {
                // Unfiltered status counts for the named tenant.
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    list = repo.GetThreatStatus();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatStatus <<", TraceCategory);

            return list;
        }

        /// <summary>
        /// Gets the threat severity numbers
        /// </summary>
        /// <returns></returns>
        public Dictionary<ObjectStatus, int> GetThreatSeverity(String tenantName)
        {
            Logger.Info("GetThreatSeverity >>", TraceCategory);
            Dictionary<ObjectStatus, int> list = null;

            try
            {
                // Severity counts keyed by ObjectStatus for the named tenant.
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    list = repo.GetThreatSeverity();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetThreatSeverity <<", TraceCategory);

            return list;
        }

        /// <summary>
        /// Gets meta data for the given endpoint if one exists
        /// </summary>
        /// <param name="hostname"></param>
        /// <returns></returns>
        public Base.Data.AntivirusMetadata GetMetaData(string hostname, String tenantName)
        {
            Logger.Info("GetMetaData: For [{0}]  >>", TraceCategory, hostname);
            Base.Data.AntivirusMetadata metadata;

            try
            {
                // Metadata lookup for hostname in the named tenant's metadata repo.
                using (IAntivirusMetadataRepo repo = RepoFactory.GetRepoForTenant<IAntivirusMetadataRepo>(tenantName))
                {
                    metadata = repo.GetMetaData(hostname);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.ErrorReadingData), ex.Message);
            }

            Logger.Info("GetMetaData <<", TraceCategory);
            return metadata;
        }

        /// <summary>
        /// Updates the timestamp for the specific endpoint. If endpoint entry does not exist, the value will be ignored.
        /// </summary>
        /// <param name="dateType"></param>
        /// <param name="newDate"></param>
        /// <param name="hostname"></param>
        public void TimestampUpdate(LANDETRO.SEP.Store.Base.AntivirusDateType dateType, DateTime newDate, string hostname, String tenantName)
        {
            Logger.Info("TimestampUpdate: For [{0}] with value [{1}] >>", TraceCategory, dateType, newDate);

            try
            {
                using (IAntivirusMetadataRepo repo = RepoFactory.GetRepoForTenant<IAntivirusMetadataRepo>(tenantName))
                {
                    // Same pass-through update as the tenant-less TimestampUpdate, with failures
                    // reported as Unknown.
                    repo.UpdateTimestamp(dateType, newDate, hostname);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }

            Logger.Info("TimestampUpdate <<", TraceCategory);
        }

        /// <summary>
        /// Updates the location of a given antivirus entry
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="daldarioId"></param>
        /// <param name="location"></param>
        public void UpdateEntryLocation(String tenantName, string daldarioId, StorageLocation location)
        {
            Logger.Info("UpdateEntryLocation >> ", TraceCategory);

            try
            {
                // The repository is chosen by tenantName, the first parameter of this method,
                // unlike the overloads above, where it comes last.
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    // Moves the entry identified by daldarioId to the given storage location.
                    // Failures surface as Unknown, and no exit log line is written.
                    repo.UpdateEntryLocation(daldarioId, location);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }
        }

        /// <summary>
        /// Gets all antivirus entries for a given date rrange
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public List<AntivirusEntry> GetAntivirusEntriesForDateRange(String tenantName, DateTime startDate, DateTime endDate)
        {
            Logger.Info("UpdateEntryLocation >> ", TraceCategory);

            try
            {
                using (IAntivirusRepo repo = RepoFactory.GetRepoForTenant<IAntivirusRepo>(tenantName))
                {
                    // The repo's list is returned from inside the using, so the repo is disposed
                    // after the result is obtained. No exit log line is written. How the start and
                    // end bounds are applied is decided by the repo.
                    return repo.GetAntivirusEntriesForDateRange(startDate, endDate);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                // Failures in this method are reported as Unknown rather than ErrorReadingData.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }
        }

        /// <summary>
        /// Add antivirus device summary information
        /// </summary>
        /// <param name="avDeviceSummary"></param>
        /// <param name="tenantName"></param>
        public void AddAntivirusDeviceSummary(AntivirusDeviceSummary avDeviceSummary, string tenantName)
        {
            Logger.Info("AddAntivirusDeviceSummary >> ", TraceCategory);

            try
            {
                using (IAntivirusDeviceSummaryRepo repo = RepoFactory.GetRepoForTenant<IAntivirusDeviceSummaryRepo>(tenantName))
                {
                    // The summary is handed to the repo as is. Nothing here checks it or looks for
                    // an existing row for the same device or day.
                    repo.Add(avDeviceSummary);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }
        }

        /// <summary>
        /// Returns per-day totals for the tenant between startDate and endDate, with each missing
        /// day between the first and last summarised day filled with the previous day's values. Any
        /// repo or processing failure is logged and rethrown to the caller as a FaultException with
        /// Unknown.
        /// </summary>
        public List<AntivirusSummary> GetAntivirusSummary(string tenantName, DateTime startDate, DateTime endDate)
        {
            Logger.Info("GetAntivirusSummary >> ", TraceCategory);

            try
            {
                List<AntivirusSummary> antivirusSummaryList;
                List<AntivirusDeviceSummary> antivirusDeviceSummaryList = null;

                using (IAntivirusDeviceSummaryRepo repo = RepoFactory.GetRepoForTenant<IAntivirusDeviceSummaryRepo>(tenantName))
                {
                    // startDate and endDate are passed to the repo unchanged, and only rows it
                    // returns are summarised. Dates outside the first and last returned day are
                    // never filled in.
                    antivirusDeviceSummaryList = repo.GetAllAntivirusDeviceSummary(startDate, endDate);
                }

                // A null list returns an empty result at once. An empty but non-null list also
                // ends up as an empty result, through the grouping below.
                if (antivirusDeviceSummaryList == null)
                {
                    //if antivirusDeviceSummaryList is null,we will not have anything to process and we will just exit out
                    return new List<AntivirusSummary>();
                }

                // Grouping on Date.Date drops the time of day, so all device rows for one calendar
                // day are summed into one entry. For example, rows on the 3rd at 09:00
                // (quarantined 2, blocked 1, unprocessed 0) and 17:00 (1, 0, 4) become one entry
                // for the 3rd with 3, 1, 4, dated at midnight.
                antivirusSummaryList = antivirusDeviceSummaryList
                    .GroupBy(avInfo => avInfo.Date.Date)
                    .Select(grp => new AntivirusSummary(grp.Sum(e => e.TotalQuarantined), grp.Sum(e => e.TotalBlocked), grp.Sum(e => e.TotalUnprocessed), grp.Key.Date))
                    .ToList();

                // Sorting is needed because gap filling compares each entry with the next one.
                // GroupBy keeps the order in which each day first appears, not date order.
                antivirusSummaryList = antivirusSummaryList.OrderBy(entry => entry.Date.Date).ToList();

                // Filler days are gathered here instead of being inserted into
                // antivirusSummaryList, so the list being walked by index does not change during
                // the loop.
                var neList = new List<AntivirusSummary>();
              
                //for each pair of consecutive days compare their dates and fill in any missing dates
                //with a copy of the previous day's values

                if (antivirusSummaryList.Count > 1)
                {
                    // Runs only when there are at least two days, since a single day or none
                    // cannot have a gap.
                    for (int i = 0; i < antivirusSummaryList.Count; i++)
                    {
                        // Each step reads index i + 1, so the loop stops at the last entry. In
                        // effect it visits every pair of neighbouring days once.
                        if (i + 1 >= antivirusSummaryList.Count)
                        {
                            break;
                        }

                        // New summaries are built from the pair. Only ane's Date is moved forward,
                        // and ane2 is used just for its date.
                        var ane = new AntivirusSummary(antivirusSummaryList[i]);//first
                        var ane2 = new AntivirusSummary(antivirusSummaryList[i + 1]);//second

                        // Both dates come from grp.Key.Date and are at midnight, so exact equality
                        // with the next day works. After grouping and sorting, ane2 is always at
                        // least one day later than ane, which also guarantees the loop below ends.
                        if (!ane.Date.AddDays(1).Date.Equals(ane2.Date))//a dates that are not consecutive were detected
                        {
                            while (!ane.Date.AddDays(1).Date.Equals(ane2.Date))
                            {
                                // Worked case: days the 1st and the 4th. ane moves to the 2nd and
                                // is added, then to the 3rd and is added. Then the 3rd plus one
                                // day equals the 4th and the loop stops. Both fillers carry the
                                // 1st's totals, each with its own date, because a new summary is
                                // built after each date change.
                                ane.Date = ane.Date.AddDays(1);//get next date and compare
                                neList.Add(new AntivirusSummary(ane));
                            }
                        }
                    }
                }

                // Filler days are appended after the real days. The whole list is then sorted
                // again so each filler sits in its date position.
                antivirusSummaryList.AddRange(neList);
     
                // Sorting by the full Date gives calendar order, because every date here, real or
                // filled, is at midnight.
                return antivirusSummaryList.OrderBy(a => a.Date).ToList();
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }
         
        }

        /// <summary>
        /// Gets the date of the last antivirus summary
        /// </summary>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        public DateTime GetLastAntivirusSummaryDate(string tenantName)
        {
            Logger.Info("GetAntivirusSummarDate >> ", TraceCategory);

            try
            {
                // Whatever date the repo reports is returned directly. How it picks the date, and
                // what it returns when no summaries exist, is up to the repo.
                using (IAntivirusDeviceSummaryRepo repo = RepoFactory.GetRepoForTenant<IAntivirusDeviceSummaryRepo>(tenantName))
                {
                    // The date comes straight from the repo, and any repo failure is wrapped as
                    // Unknown.
                    return repo.GetLastAntivirusSummaryDate();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed with [{0}]", TraceCategory, ex.ToString());
                // Failures here are reported as Unknown, the same as the other device-summary
                // methods.
                throw new FaultException<SEPStoreException>(new SEPStoreException(SEPStoreErrorType.Unknown), ex.Message);
            }
        }
  
    } 
        #endregion
}
