/*
 * Builds the view models for the antivirus dashboard, the per-device antivirus tab and the threat
 * card. Each query method gets the remote reporting service through RemoteAvReporting.Singleton,
 * authenticated for the current context's active tenant. It copies the returned antivirus entries,
 * summaries or counts into model rows, translating store enums through the overloaded Convert
 * methods. Group and device details are looked up through GroupsHelper, DevicesHelper and the
 * configuration service's device collection. Every public query logs a failure under this class's
 * category and then rethrows it to the caller.
 */
using LANDETRO.SEP.UI.Gateway.Communication;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.UI.Models.Dashboard.AntiVirus;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.Store.Base.Data.Antivirus.Filters;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.UI.Models.Group;
using System;

namespace LANDETRO.SEP.UI.Helpers
{
    public class AntiVirusDashboardHelper : HelperBase
    {
        /// <summary>
        /// Category string passed to LogError by every catch block in this class.
        /// </summary>
        private const string _cat = "AntiVirusDashboardHelper";

        /// <summary>
        /// Returns the ParentGuid of the device with the given name, or an empty string when the
        /// collection has no such device.
        /// </summary>
        public static string GetDeviceGroupGuid(string deviceName, Core.ConfigurationService.Base.CSObjects.CSDevices csDevices)
        {
            string guid = string.Empty;

            Core.ConfigurationService.Base.Device dev = csDevices.FindDeviceByName(deviceName);

            if (dev != null)
                guid = dev.ParentGuid;

            return guid;
        }

        /// <summary>
        /// Fetches every virus-detection entry without a server-side filter and keeps only those
        /// whose HostName equals hostname, so the comparison is exact and case-sensitive. It then
        /// adds the device's policy flags, exclusion list and scan metadata.
        /// </summary>
        public static AVDashboardThreatsTableModel GetAVDeviceTabInfo(string hostname)
        {
            try
            {
                //Instantiate the returning model.
                AVDashboardThreatsTableModel avDashboardModel = new AVDashboardThreatsTableModel();

                //Get the Antivirus entries for the viruses list.
                List<Store.Base.AntivirusEntry> virusesList = (from av in RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAntivirusEntries(null, Store.Base.Data.Antivirus.Filters.AntivirusEntryType.VirusDetection, true, 1, Int32.MaxValue)
                                                               where av.HostName == hostname
                                                               select av).ToList();

                // These three lookups run before the rows are built, so any exception they raise
                // reaches the catch block and no model is returned.
                avDashboardModel.PolicyEnabled = DevicesHelper.IsAVEnabledForDevice(hostname);
                avDashboardModel.GroupPolicyEnabled = DevicesHelper.IsDeviceParentGroupEnabled(ServiceTypeModel.AntiVirus, hostname);
                avDashboardModel.ExclustionList = DevicesHelper.GetDeviceExclusionList(DevicesHelper.GetDeviceInfo(hostname).Guid);

                //Fill the returning model with the viruses list.
                virusesList.ForEach
                    (
                        avEntry => avDashboardModel.TableThreatsRows.Add
                        (
                            new AVDashboardRowModel
                        {
                            ThreatID = avEntry.DaldarioId,
                            Name = avEntry.VirusName,
                            Severity = Convert(avEntry.ObjectStatus),
                            DeviceName = avEntry.HostName,
                            FileName = avEntry.FileName,
                            DateInfected = avEntry.DateFound,
                            Status = Convert(avEntry.StorageLocation)
                        }
                        )
                    );

                // Instantiate AvMetadata remote object
                Store.Base.Data.AntivirusMetadata metadata = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetAntivirusMetadata(hostname);

                // set metadata to avDashboardModel
                if (metadata != null)
                {
                    // get max value for lastscan
                    if (metadata.LastQuickScan != null && metadata.LastQuickScan != DateTime.Now)
                    {
                        // A recorded quick scan becomes the provisional LastScan; the next block
                        // may replace it with the full scan.
                        avDashboardModel.LastScan = metadata.LastQuickScan;
                    }

                    // Trace: with a quick scan two days ago and a full scan one day ago, the first
                    // block sets the quick time. Because the quick value is present, this branch
                    // is skipped and the else-if compares the two, so the later full scan wins. If
                    // no quick scan exists, the full scan is used directly.
                    if (metadata.LastFullScan != null && metadata.LastFullScan != DateTime.Now && metadata.LastQuickScan==null)
                    {
                        avDashboardModel.LastScan = metadata.LastFullScan;
                    }
                    else if (metadata.LastFullScan > metadata.LastQuickScan)
                    {
                        avDashboardModel.LastScan = metadata.LastFullScan;
                    }

                    // DateTime.MinValue is treated like a missing value, so LastDefinitionUpdate
                    // stays unset in that case.
                    if (metadata.LastUpdateDefinitions != null && metadata.LastUpdateDefinitions != DateTime.MinValue)
                    {
                        avDashboardModel.LastDefinitionUpdate = metadata.LastUpdateDefinitions;
                    }
                }

                return avDashboardModel;
            }
            catch (System.Exception ex)
            {
                // The exception is logged with the category and a fixed message and then rethrown,
                // so callers still see the failure.
                LogError(ex, _cat, "Failed at GetAVDashboardChartsAndTableInfo()");
                throw ex;
            }
        }

        public static AVDashboardThreatsTableModel GetAVDashboardTableInfo()
        {
            try
            {
                //Instantiate the returning model.
                //Add the protection as last element => StorageLocation.none or StorageLocation.Less
                var csDevices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

                // The device collection is read once into csDevices, and every row's group lookup
                // below reuses it instead of querying the configuration service again per entry.
                AVDashboardThreatsTableModel avDashboardModel = new AVDashboardThreatsTableModel();
                // The location filter admits only entries that are quarantined, blocked or
                // unprocessed (None), which are the three statuses the status donut and line chart
                // track.
                AntivirusFilter filter = new AntivirusFilter();
                StorageLocationFilter locationFilter = new StorageLocationFilter();
                locationFilter.Add(Store.Base.StorageLocation.Quarantine);
                locationFilter.Add(Store.Base.StorageLocation.None);
                locationFilter.Add(Store.Base.StorageLocation.Blocked);
                filter.Add(locationFilter);

                //Get the Antivirus entries for the viruses list.
                List<Store.Base.AntivirusEntry> virusesList = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAntivirusEntries( filter, Store.Base.Data.Antivirus.Filters.AntivirusEntryType.VirusDetection, true, 1, Int32.MaxValue);
                // ServiceEnabled is true as soon as at least one group has the AntiVirus service
                // enabled.
                avDashboardModel.ServiceEnabled = GroupsHelper.GetGroupsWithServiceEnabled(ServiceTypeModel.AntiVirus).Count > 0;

                //Fill the returning model with the viruses list.
                virusesList.ForEach
                    (
                        avEntry => avDashboardModel.TableThreatsRows.Add
                        (
                            new AVDashboardRowModel
                        {
                            ThreatID = avEntry.DaldarioId,
                            Name = avEntry.VirusName,
                            Severity = Convert(avEntry.ObjectStatus),
                            DeviceName = avEntry.HostName,
                            FileName = avEntry.FileName,
                            DateInfected = avEntry.DateFound,
                            Status = Convert(avEntry.StorageLocation),
                            GroupGuid = GetDeviceGroupGuid(avEntry.HostName, csDevices)
                        }
                        )
                    );

                return avDashboardModel;
            }
            catch (System.Exception ex)
            {
                LogError(ex, _cat, "Failed at GetAVDashboardChartsAndTableInfo()");
                throw ex;
            }
        }

        /// <summary>
        /// Produces three parallel series of [time, count] pairs from the summaries, one each for
        /// quarantined, blocked and unprocessed totals; a null summary list yields empty series.
        /// </summary>
        public static AVDashboardLineChartModel GetAVDashboardLineChartInfo()
        {
            try
            {
                AVDashboardLineChartModel lineChartModel = new AVDashboardLineChartModel();
                // Get the last 22 years of AntivirusSummary entries from remote service
                List<Store.Base.AntivirusSummary> lineChartInfo = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .GetAntivirusSummary(AuthenticationHelper.ActiveTenant, DateTime.Now.AddYears(-22), DateTime.Now);

                if (lineChartInfo != null)
                {
                    double time;

                    // A summary dated exactly one day after the Unix epoch yields 86,400,000, the
                    // millisecond timestamp that JavaScript charts expect; one time value is
                    // reused for all three series of the same summary.
                    lineChartInfo.ForEach(avSumm =>
                    {
                        // Convert time from DateTime to javascript time (miliseconds from 01/01/1970)
                        time = (new TimeSpan(avSumm.Date.Ticks - new DateTime(1970, 01, 01).Ticks)).TotalMilliseconds;

                        // Add entries to corresponding lists that will be used in the line chart of the UI
                        lineChartModel.QuarantinedData.Add(new double[] { time, avSumm.TotalQuarantined });
                        lineChartModel.BlockedData.Add(new double[] { time, avSumm.TotalBlocked });
                        lineChartModel.UnprocessedData.Add(new double[] { time, avSumm.TotalUnprocessed });
                    });
                }

                return lineChartModel;
            }
            catch (System.Exception ex)
            {
                LogError(ex, _cat, "Failed at GetAVDashboardLineChartInfo()");
                throw ex;
            }
        }

        /// <summary>
        /// Turns the service's per-severity and per-status counts into donut totals, adding counts
        /// that map to the same bucket together.
        /// </summary>
        public static AVDashboardThreatDonutsModel GetAVDashboardChartInfo()
        {
            try
            {
                AVDashboardThreatDonutsModel modelToReturn = new AVDashboardThreatDonutsModel();

                //Get Threat Severity Numbers
                Dictionary<Store.Base.ObjectStatus, int> severityCount = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetThreatSeverity();


                //Get Threat Status Numbers
                Dictionary<Store.Base.StorageLocation, int> statusCount = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetThreatStatus();


                // This severity bucketing matches Convert(ObjectStatus): Severe, CoreTrojan,
                // Security, Backdoor and LowThreat all add to TotalLow, but statuses not listed
                // are dropped rather than counted as Unknown.
                foreach (var sev in severityCount)
                {
                    switch (sev.Key)
                    {
                        case Store.Base.ObjectStatus.Medium:
                            modelToReturn.SeverityDonut.TotalMedium += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Severe:
                            modelToReturn.SeverityDonut.TotalLow += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.CoreTrojan:
                            modelToReturn.SeverityDonut.TotalLow += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Security:
                            modelToReturn.SeverityDonut.TotalLow += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Backdoor:
                            modelToReturn.SeverityDonut.TotalLow += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Critical:
                            modelToReturn.SeverityDonut.TotalCritical += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Malicious:
                            modelToReturn.SeverityDonut.TotalCritical += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.LowThreat:
                            modelToReturn.SeverityDonut.TotalLow += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Generic:
                            modelToReturn.SeverityDonut.TotalMedium += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Network:
                            modelToReturn.SeverityDonut.TotalCritical += sev.Value;
                            break;
                        case Store.Base.ObjectStatus.Virus:
                            modelToReturn.SeverityDonut.TotalCritical += sev.Value;
                            break;
                    }
                }

                // Counts for any storage location other than Blocked, Quarantine or None are left
                // out of the status donut.
                foreach (var status in statusCount)
                {
                    switch (status.Key)
                    {
                        case Store.Base.StorageLocation.Blocked:
                            modelToReturn.StatusDonut.TotalBlocked += status.Value;
                            break;
                        case Store.Base.StorageLocation.Quarantine:
                            modelToReturn.StatusDonut.TotalQuarantined += status.Value;
                            break;
                        case Store.Base.StorageLocation.None:
                            modelToReturn.StatusDonut.TotalUnprocessed += status.Value;
                            break;
                    }
                }

                return modelToReturn;
            }
            catch (System.Exception ex)
            {
                LogError(ex, _cat, "Failed at GetAVDashboardChartInfo()");
                throw ex;
            }
        }

        /// <summary>
        /// Asks the service for the entry plus its first and last occurrence times and converts the
        /// result into the threat card's general tab.
        /// </summary>
        public static ThreatCardGeneralInfoModel GetThreatInfo(string daldarioId)
        {
            try
            {
                Tuple<Store.Base.AntivirusEntry, DateTime, DateTime> threatInfo = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetThreatInfo(daldarioId);

                return Convert(threatInfo);
            }
            catch (System.Exception ex)
            {
                LogError(ex, _cat, "Failed at GetThreatInfo");
                throw ex;
            }
        }

        /// <summary>
        /// Lists every entry, of any entry type, whose virus name matches the search, one row per
        /// entry with its device, file, status and group parents.
        /// </summary>
        public static ThreatCardInfectedDevicesTab GetThreatInfectedDevices(string virusName)
        {
            try
            {
                //Create a filter for the antivirus entries.
                AntivirusFilter filter = new AntivirusFilter();

                VirusNameFilter virusFilter = new VirusNameFilter();
                // The name is trimmed before it becomes the search text; a null virusName throws
                // here and is logged and rethrown by the catch block.
                virusFilter.SearchText = virusName.Trim();
                filter.Add(virusFilter);

                //Get the antivirus entries using the filter created above
                List<Store.Base.AntivirusEntry> virusesList = RemoteAvReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAntivirusEntries(
                        filter, Store.Base.Data.Antivirus.Filters.AntivirusEntryType.All, true, 1, Int32.MaxValue);

                //Instantiate the ThreatCardInfectedDevicesTab model that will hold the devices with the threat.
                ThreatCardInfectedDevicesTab infectedDevicesModel = new ThreatCardInfectedDevicesTab();

                //Fill the ThreatCardInfectedDevicesTab model with the devices that hold the threat (i.e viruses list).
                virusesList.ForEach
                    (
                        avEntry => infectedDevicesModel.DevicesTableThreatRows.Add
                        (
                            new ThreatCardDeviceRowModel
                        {
                            DeviceName = avEntry.HostName,
                            FileName = avEntry.FileName,
                            FileLocation = avEntry.RestorePath,
                            DateInfected = avEntry.DateFound,
                            Severity = Convert(avEntry.ObjectStatus),
                            Status = Convert(avEntry.StorageLocation),
                            InfectedGroupGuids = GroupsHelper.GetGroupParentsGuids(avEntry.HostName)
                        }
                        )
                    );

                return infectedDevicesModel;
            }
            catch (System.Exception ex)
            {
                LogError(ex, _cat, "Failed at GetThreatInfectedDevices");
                throw ex;
            }
        }

        /// <summary>
        /// Item1 supplies the entry details and Item2 and Item3 become the first and last
        /// occurrence. The group parents are looked up by the entry's host name after the model is
        /// built.
        /// </summary>
        public static ThreatCardGeneralInfoModel Convert(Tuple<Store.Base.AntivirusEntry, DateTime, DateTime> threatInfo)
        {
            // Init model
            ThreatCardGeneralInfoModel modelToReturn = new ThreatCardGeneralInfoModel()
            {
                DeviceName = threatInfo.Item1.HostName,
                DateInfected = threatInfo.Item1.DateFound,
                Status=Convert(threatInfo.Item1.StorageLocation),
                Severity = Convert(threatInfo.Item1.ObjectStatus),
                FileName = threatInfo.Item1.FileName,
                FileLocation = threatInfo.Item1.RestorePath,
                FirstOccurance = threatInfo.Item2,
                LastOccurance = threatInfo.Item3,
                Description=threatInfo.Item1.Description,
                ThreatName=threatInfo.Item1.VirusName
            };
            modelToReturn.InfectedGroupGuids = GroupsHelper.GetGroupParentsGuids(threatInfo.Item1.HostName);

            return modelToReturn;
        }

        /// <summary>
        /// Maps where the scanner put the file to the UI status: Blocked, Quarantined or
        /// Unprocessed.
        /// </summary>
        public static ThreatStatusEnumModel Convert(Store.Base.StorageLocation storageLoation)
        {
            switch (storageLoation)
            {
                case Store.Base.StorageLocation.Blocked:
                    return ThreatStatusEnumModel.Blocked;
                case Store.Base.StorageLocation.Quarantine:
                    return ThreatStatusEnumModel.Quarantined;
                case Store.Base.StorageLocation.None:
                    return ThreatStatusEnumModel.Unprocessed;
                default:
                    // Any storage location not listed above is shown as Blocked.
                    return ThreatStatusEnumModel.Blocked;
            }
        }

        /// <summary>
        /// Statuses not listed map to Unknown; LowThreat maps to Low, as in the severity donut.
        /// </summary>
        public static ThreatSeverityEnumModel Convert(Store.Base.ObjectStatus objectStatus)
        {
            // Groups the store's object statuses into three UI severity levels: High, Medium and
            // Low.
            switch (objectStatus)
            {
                case Store.Base.ObjectStatus.Critical:
                case Store.Base.ObjectStatus.Malicious:
                case Store.Base.ObjectStatus.Network:
                case Store.Base.ObjectStatus.Virus:
                    return ThreatSeverityEnumModel.High;

                case Store.Base.ObjectStatus.Generic:
                case Store.Base.ObjectStatus.Medium:
                    return ThreatSeverityEnumModel.Medium;

                case Store.Base.ObjectStatus.Severe:
                case Store.Base.ObjectStatus.CoreTrojan:
                case Store.Base.ObjectStatus.Security:
                case Store.Base.ObjectStatus.Backdoor:
                case Store.Base.ObjectStatus.LowThreat:
                    return ThreatSeverityEnumModel.Low;
            }
            // Reached only for statuses that none of the cases above match.
            return ThreatSeverityEnumModel.Unknown;
        }
    }
}
