/*
 * Builds the data for the patch management dashboard, patch cards and device card tabs from
 * records returned by RemotePatchReporting, joined with the device list from RemoteConfiguration.
 * A patch is identified across requests by an encoded PID, which DecodePID turns back into a title
 * and a date that drive a PatchSearch; GetPatchUpdateID turns the same pair into the short hex ID
 * that dashboard rows are keyed on. GetPatchUpdates walks every record once, folding it into
 * shared table rows, vendor lists and donut totals through the private Update* and Create*
 * helpers. The Convert* methods map service enums and records onto UI models, and every public
 * lookup authenticates against the current context before calling a service.
 */
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.Store.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using System.Text;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Models.Dashboard;
using LANDETRO.SEP.UI.Helpers.WebProfile;
using System.Web;
using System.Net;
using System.ServiceModel;


namespace LANDETRO.SEP.UI.Helpers
{
    public class PatchManagementDashboardHelper : HelperBase
    {
        /// <summary>
        /// Category string passed to every HelperBase.LogInfo call in this class, so its log lines
        /// can be filtered together.
        /// </summary>
        private const string CATEGORY = "PatchManagementDashboardHelper";

        /// <summary>
        /// Drops whatever is stored in the session under "GetPatchesStatus". Outside an HTTP
        /// request, or when the request has no session, it does nothing.
        /// </summary>
        public static void ClearPatchMgmtCache()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                HttpContext.Current.Session["GetPatchesStatus"] = null;
            }
        }

        /// <summary>
        /// Reverses the PID encoding: the Base64 text is decoded, split in two around '|', and the
        /// second part is read as DateTime ticks. For example, a decoded "Some Update|5" gives
        /// ("Some Update", a DateTime of 5 ticks). A second part that is not a number makes
        /// Int64.Parse throw, and that exception reaches the caller.
        /// </summary>
        public static Tuple<string, DateTime> DecodePID(string encodedPid)
        {
            Tuple<string,string> decodedPid = HelperBase.SplitInTwoWithLastChartacter(Base64Decode(encodedPid), "|");

            return new Tuple<string, DateTime>(decodedPid.Item1, new DateTime(Int64.Parse(decodedPid.Item2)));
        }

        /// <summary>
        /// Builds the patch card for one patch. Status totals are counted across all of its
        /// records, one per device, while every other card field comes from the first record
        /// through ConvertToPatchCard.
        /// </summary>
        public static PatchCardDataModel GetPatchInfo(string encodedPid, string descriptionLang)
        {
            PatchCardDataModel ptcCardData = new PatchCardDataModel();

            Tuple<string, DateTime> details = DecodePID(encodedPid);

            Tuple<List<PatchDescription>, List<PatchInfo>> piDb = null;

            piDb =
                RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfo(new PatchSearch(details.Item1, details.Item2));

            if (piDb != null)
            {
                List<PatchInfo> piInfo = piDb.Item2;
                PatchInfo matchedPatchInfo = null;
                if (piInfo != null && piInfo.Count > 0)
                {

                    // Each return inside this lambda ends only the current record's iteration, not
                    // GetPatchInfo. A status outside the five cases is not counted.
                    piInfo.ForEach(patchInfo =>
                    {
                        matchedPatchInfo = patchInfo;
                        switch (patchInfo.Status)
                        {
                            case PatchStatus.Approved:
                                ++ptcCardData.StatusDonutModel.TotalApproved;                               
                                return;
                            case PatchStatus.Failed:
                                ++ptcCardData.StatusDonutModel.TotalFailed; 
                                return;
                            case PatchStatus.Ignored:
                                ++ptcCardData.StatusDonutModel.TotalIgnored; 
                                return;
                            case PatchStatus.Installed:
                                ++ptcCardData.StatusDonutModel.TotalInstalled;                  
                                return;
                            case PatchStatus.Missing:
                                ++ptcCardData.StatusDonutModel.TotalMissing;
                                return;
                        }
                    });

                    // ConvertToPatchCard creates its own card, so the totals counted above on the
                    // scratch model are copied onto it before it is returned.
                    PatchCardDataModel result = ConvertToPatchCard(piDb, descriptionLang);
                    result.StatusDonutModel = ptcCardData.StatusDonutModel;
                    return result;
                }
                // Null is returned both when the service answers nothing and when it has no
                // PatchInfo records.
                return null;
            }
            else return null;

        }

        /// <summary>
        /// Returns each hostname that reported this patch, listed once in the order first seen; the
        /// duplicate check is case-sensitive.
        /// </summary>
        public static List<string> GetDevicesByPatchId(string encodedPid)
        {
            List<string> devicesLst = new List<string>();
            PatchCardDataModel ptcCardData = new PatchCardDataModel();

            Tuple<string, DateTime> details = DecodePID(encodedPid);

            Tuple<List<PatchDescription>, List<PatchInfo>> piDb = null;

            piDb = RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfo(new PatchSearch(details.Item1, details.Item2));

            piDb.Item2.ForEach(patchInfo => { if (!devicesLst.Contains(patchInfo.Hostname)) devicesLst.Add(patchInfo.Hostname); });

            return devicesLst;
        }

        /// <summary>
        /// Builds the Devices tab of a patch card. Each patch record is matched by hostname against
        /// the configured devices, and records with no matching device are left out.
        /// </summary>
        public static PatchCardDevicesTabModel GetDevicesListForAPatch(string encodedPid)
        {
            PatchCardDevicesTabModel patchCardData = new PatchCardDevicesTabModel();
            List<string> devicesLst = new List<string>();
            PatchCardDataModel ptcCardData = new PatchCardDataModel();

            Tuple<string, DateTime> details = DecodePID(encodedPid);

            Tuple<List<PatchDescription>, List<PatchInfo>> piDb = null;

            piDb = RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfo(new PatchSearch(details.Item1, details.Item2));

            CSDevices _devices =  Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

            piDb.Item2.ForEach(patchInfo => 
            { 
                Device d = _devices.FindDeviceByName(patchInfo.Hostname);

                if (d != null)    
                {        
                    // One row per matched record. Its Status is the patch status on that device,
                    // while the remaining columns come from the device entry, with HandleNA
                    // applied to the text fields.
                    patchCardData.Devices.Add(new PatchCardDeviceRowModel { Guid = d.Guid, IP = DevicesHelper.HandleNA(d.IpAddress), Manufacturer = DevicesHelper.HandleNA(d.DeviceModel), Model = DevicesHelper.HandleNA(d.DeviceModel), Name = DevicesHelper.HandleNA(d.FriendlyName), Status = PatchManagementDashboardHelper.Convert(patchInfo.Status), OS = DevicesHelper.HandleNA(d.OS), Type = DevicesHelper.Convert(d.DeviceType) });

                    // The filter lists collect distinct non-blank values, so a blank or repeated
                    // value adds nothing.
                    if (!string.IsNullOrWhiteSpace(d.DeviceModel) && !patchCardData.Manufacturers.Contains(d.DeviceModel))
                    {
                        patchCardData.Manufacturers.Add(d.DeviceModel);
                    }
                    if (!string.IsNullOrWhiteSpace(d.OS) && !patchCardData.OperatingSystems.Contains(d.OS))
                    {
                        patchCardData.OperatingSystems.Add(d.OS);
                    }
                } 
            });

            return patchCardData;
        }

        /// <summary>
        /// Produces the row ID used to group records of the same patch: "title_ticks" is hashed and
        /// written as 8 uppercase hex digits. For example, a title "KB1" with a date of 5 ticks
        /// hashes the string "KB1_5". Only this hash is compared when rows are matched elsewhere in
        /// this class.
        /// </summary>
        public static string GetPatchUpdateID(string title, DateTime date)
        {
            string strId = string.Format("{0}_{1}", title, date.Ticks.ToString());

            return strId.GetHashCode().ToString("X8");
        }

        /// <summary>
        /// Returns a basic table row built from the first record found for the patch, or null when
        /// the service reports no records.
        /// </summary>
        public static PatchUpdateTableRowModel GetPatchById(string encodedPid, string descriptionLang)
        {
            List<string> devicesLst = new List<string>();
            PatchCardDataModel ptcCardData = new PatchCardDataModel();

            Tuple<string, DateTime> details = DecodePID(encodedPid);

            Tuple<List<PatchDescription>, List<PatchInfo>> piDb = null;

            piDb = RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfo(new PatchSearch(details.Item1, details.Item2));

            if (piDb.Item2 != null)
            {
                PatchInfo piInfo = piDb.Item2.FirstOrDefault();
                if (piInfo != null)
                {
                    return ConvertToPatchUpdateRow(piInfo);
                }
                return null;
            }
            else return null;
                
        }

        /// <summary>
        /// Asks the service directly for the record of this patch on one host. Null is returned
        /// when that host has none.
        /// </summary>
        public static PatchUpdateTableRowModel GetPatchByIdAndHostName(string encodedPid, string hostName)
        {
            PatchCardDataModel ptcCardData = new PatchCardDataModel();

            Tuple<string, DateTime> details = DecodePID(encodedPid);

            PatchInfo piInfo;

            piInfo = RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchInfoForDevice(new PatchSearch(details.Item1, details.Item2), hostName);

            if (piInfo == null)
                return null;

            return ConvertToPatchUpdateRow(piInfo);
            
        }

        /// <summary>
        /// Collects in matchedHostNames the hosts whose current status equals the requested status
        /// and on which the requested action applies.
        /// </summary>
        public static PatchUpdateTableRowModel GetPatchByIdAndHostNames(PatchAction action, string encodedPid, string descriptionLang, PatchStatusModel status, out List<string> matchedHostNames)
        {
            PatchCardDataModel patchCardData = new PatchCardDataModel();
            Tuple<string, DateTime> details = DecodePID(encodedPid);

            Tuple<List<PatchDescription>, List<PatchInfo>> piDb = null;

            piDb =
                RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfo(new PatchSearch(details.Item1, details.Item2));

            List<string> hostNames = new List<string>();
            PatchInfo patchInfoMatched = null;
            // patchInfoMatched is set before the status test. The returned row therefore comes
            // from the last record in the list, whether or not that record matched, and the method
            // returns null only when the list is empty.
            piDb.Item2.ForEach(patchInfo =>
            {
                patchInfoMatched = patchInfo;

                // Both checks must pass. For example, action Approve with status Missing adds
                // every Missing host, while Approve with status Installed adds none, because
                // Approve takes only Missing or Ignored records.
                if (Convert(patchInfo.Status) == status)
                {
                    switch (action)
                    {
                        case PatchAction.Approve:
                            if (patchInfo.Status == PatchStatus.Missing || patchInfo.Status == PatchStatus.Ignored)
                                hostNames.Add(patchInfo.Hostname);
                            break;
                        case PatchAction.Ignore:
                            if (patchInfo.Status == PatchStatus.Missing || patchInfo.Status == PatchStatus.Approved || patchInfo.Status == PatchStatus.Failed)
                                hostNames.Add(patchInfo.Hostname);
                            break;
                        case PatchAction.Install:
                            if (patchInfo.Status != PatchStatus.Installed)
                                hostNames.Add(patchInfo.Hostname);
                            break;
                        case PatchAction.Uninstall:
                            // Uninstall takes only hosts where the patch is installed and the
                            // record says it can be removed.
                            if ((patchInfo.Status == PatchStatus.Installed && patchInfo.IsUninstallable))
                                hostNames.Add(patchInfo.Hostname);
                            break;
                    }
                }
            });

            matchedHostNames = hostNames;

            if (patchInfoMatched == null)
                return null;

            return ConvertToPatchUpdateRow(patchInfoMatched);
             
        }

        /// <summary>
        /// Builds the patch tab of a device card. The device must exist in the configuration, and
        /// the user must be allowed to manage patches on its parent group; otherwise
        /// UIInternalException("AccessDenied") is thrown.
        /// </summary>
        public static DeviceCardPatchManagementTabModel GetDeviceCardPatchTabInfo(string hostname)
        {
            HelperBase.LogInfo(string.Format("GetDeviceCardPatchTabInfo >> hostname={0}", hostname), CATEGORY);
            DeviceCardPatchManagementTabModel patchDeviceModel = new DeviceCardPatchManagementTabModel();
            CSDevices _devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

            patchDeviceModel.UserSettingsModel = ProfileBagHelper.GetPMDashUserSettings();

            // The permission check runs on the device's parent group. An unknown hostname
            // results in AccessDenied.
            Device device = _devices.FindDeviceByName(hostname);
            if (device != null && PermissionsHelper.IsUserAllowedToManagePM(device.ParentGuid))
            {
                List<PatchInfo> patchInfoLst = RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfoForDevice(hostname);

                patchInfoLst.ForEach(patchInfo =>
                {
                    // * Get the FQDN of @hostname if valid DNS query
                    string hostNameFQDN = string.Empty;
                    // The lookup runs once per record. A DNS failure is only logged and leaves
                    // hostNameFQDN empty, so matching then falls back to the short name alone.
                    try
                    {
                        hostNameFQDN = Dns.GetHostEntry(hostname).HostName;
                        HelperBase.LogInfo(string.Format("GetPatchesInfo [GetHostEntry({0}) => {1}", hostname, hostNameFQDN), CATEGORY);
                    }
                    catch (Exception ex)
                    {
                        HelperBase.LogInfo(string.Format("GetPatchesInfo [GetHostEntry({0}) => exception: {1}", hostname, ex.ToString()), CATEGORY);
                    }

                    // The service may report a host by its short name or by its fully qualified
                    // name. A record is kept when its hostname equals either form, compared after
                    // upper-casing.
                    if (patchInfo.Hostname.ToUpper().Equals(hostname.ToUpper()) || patchInfo.Hostname.ToUpper().Equals(hostNameFQDN.ToUpper()))
                    {
                        PatchUpdateTableRowModel pi = ConvertToPatchUpdateTableRowModel(patchInfo);
                        patchDeviceModel.PatchUpdatesTable.Add(pi);

                        if (!patchDeviceModel.VendorsList.Contains(patchInfo.Vendor))
                        {
                            patchDeviceModel.VendorsList.Add(patchInfo.Vendor);
                        }

                        // Patches not yet installed are queued by their encoded title and date, so
                        // the UI can request them for installation.
                        if (patchInfo.Status != PatchStatus.Installed) patchDeviceModel.PendingPatchesForInstall.Add(pi.TitleDateEncoded);
                    }
                });
                patchDeviceModel.PolicyEnabled = DevicesHelper.IsPMEnabledForDevice(hostname);
                patchDeviceModel.GroupPolicyEnabled = DevicesHelper.IsDeviceParentGroupEnabled(ServiceTypeModel.PatchManagement, hostname);
                // FirstOrDefault on DateTime yields DateTime.MinValue when no record has a scan
                // date. The check below then leaves LastPatchCompletedOn untouched rather than
                // setting it to that minimum.
                var latestPatchScan = patchInfoLst.Where(patchInfo => patchInfo.ScanDate != DateTime.MinValue)
                         .Select(patchInfo => patchInfo.ScanDate)
                         .OrderByDescending(x => x)
                         .FirstOrDefault();
                HelperBase.LogInfo(string.Format("GetDeviceCardPatchTabInfo - latestPatchScan={0}.", latestPatchScan), CATEGORY);
                if (latestPatchScan != DateTime.MinValue)
                {
                    patchDeviceModel.LastPatchCompletedOn = latestPatchScan;
                }

                return patchDeviceModel;
            }

            throw new UIInternalException("AccessDenied"); 
        }

        /// <summary>
        /// Be carefull with Device name if its FQDN or no 
        /// Becauser RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfoForDevice(deviceName)
        /// returns devices in fqdn format
        /// 
        /// </summary>
        public static PatchDashboardDataModel GetPatchUpdates(string deviceName = null)
        {
            PatchDashboardDataModel patchDashboardModel = new PatchDashboardDataModel();
            patchDashboardModel.UserSettingsModel = ProfileBagHelper.GetPMDashUserSettings();

            // With no device name, the status of every patch is loaded and the dashboard covers
            // all devices. With a name, only that device's records are loaded.
            List<PatchInfo> patchInfoLst = deviceName == null ? RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesStatus() :
                RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesInfoForDevice(deviceName);

            if (deviceName == null)
            {
                // ServiceEnabled is computed only for the all-devices view. It is true when at
                // least one group has patch management enabled.
                patchDashboardModel.ServiceEnabled = GroupsHelper.GetGroupsWithServiceEnabled(ServiceTypeModel.PatchManagement).Any();
            }

            CSDevices _devices = Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;

            Device device = deviceName == null ? null : _devices.FindDeviceByName(deviceName);
            if (deviceName != null && device == null) throw new UIInternalException("AccessDenied");
            // deviceGuid is the parent group of the named device. When it is null, which is always
            // the case in the all-devices view, the permission check below is skipped.
            string deviceGuid = device == null ? null : device.ParentGuid;

            if (deviceGuid == null || PermissionsHelper.IsUserAllowedToManagePM(deviceGuid))
            {
                if (patchInfoLst != null)
                {
                    foreach (PatchInfo patchInfo in patchInfoLst)
                    {
                        // Records are folded into the model one at a time. Rows, vendor lists and
                        // totals accumulate on the same model, so the order of records decides
                        // which row is flagged as the duplicate.
                        UpdatePatchDashboardModelWithPatchInfo(patchDashboardModel, patchInfo, deviceName, _devices);
                    } 
                }
            }
            else throw new UIInternalException("AccessDenied"); 

            return patchDashboardModel;
        }
        
        /// <summary>
        /// Merges one record into the dashboard. Records for other devices, and records whose host
        /// is not a configured device, are ignored. Any exception is caught and traced, so one bad
        /// record is skipped instead of failing the whole dashboard.
        /// </summary>
        private static void UpdatePatchDashboardModelWithPatchInfo(PatchDashboardDataModel patchDashboardModel, PatchInfo patchInfo, string deviceName, CSDevices devices)
        {
            try
            {
                // The device-name filter is case-insensitive, so a record's hostname must equal
                // deviceName exactly apart from letter case.
                if (deviceName == null || patchInfo.Hostname.Equals(deviceName,StringComparison.InvariantCultureIgnoreCase))
                {
                    Device device = devices.FindDeviceByName(patchInfo.Hostname);

                    if (device != null)
                    {
                        string patchId = GetPatchUpdateID(patchInfo.Title, patchInfo.Date);

                        // * Retrive a registry with same Title and Date and Status.
                        PatchUpdateTableRowModel ptr = patchDashboardModel.PatchUpdatesTable.FirstOrDefault(piMod => piMod.ID.Equals(patchId) && piMod.Status == PatchManagementDashboardHelper.Convert(patchInfo.Status));
                        // * If there is no such a registry, create it and add
                        if (ptr == null)
                        {
                            ptr = CreatePatchUpdateTableRow(patchDashboardModel, patchInfo, patchId, device);
                            // Rows are keyed by patch ID and status together. One patch therefore
                            // appears as one row per status, and each row counts the devices in
                            // that status.
                            patchDashboardModel.PatchUpdatesTable.Add(ptr);
                        }
                        // * If there is already one, update its values.
                        else
                        {
                            // The donut totals further down are updated for every accepted record,
                            // whether it opened a new row or merged into an existing one.
                            UpdatePatchUpdateTableRowWithPatchInfo(ptr, patchInfo, devices);
                        }

                        if (!patchDashboardModel.VendorsList.Contains(patchInfo.Vendor) &&
                        !string.IsNullOrWhiteSpace(patchInfo.Vendor))
                        {
                            patchDashboardModel.VendorsList.Add(patchInfo.Vendor);
                        }

                        UpdateDonutModelTotalsWithPatchInfo(patchDashboardModel.StatusDonutModel, patchInfo);
                        UpdateSeverityDonutModelTotalsWithPatchInfo(patchDashboardModel.SeverityDonutModel, patchInfo);
                    }
                }
            }
            catch
            {
                Trace.Write("Exception - skipping device");                
            }
        }

        /// <summary>
        /// Adds one more device to an existing row and to its per-group count. The only caller has
        /// already found this device, so patchDevice is non-null here.
        /// </summary>
        private static void UpdatePatchUpdateTableRowWithPatchInfo(PatchUpdateTableRowModel patchUpdateTableRow, PatchInfo patchInfo, CSDevices devices)
        {
            // * This is already an add.
            patchUpdateTableRow.AffectedDevices++;
            
            Device patchDevice = devices.FindDeviceByName(patchInfo.Hostname);
            // * Try to retrive group count by guid
            FilteredItemByGroup groupCount = patchUpdateTableRow.GroupCounts.Find(x => x.GroupGuid == patchDevice.ParentGuid);

            // * If there was already a count on that group, add to it
            if (groupCount != null)
            {
                groupCount.GroupCount++;
            }
            else
            // * Otherwise, we need to create the entry
            {
                patchUpdateTableRow.GroupCounts.Add(new FilteredItemByGroup
                {
                    GroupGuid = patchDevice.ParentGuid,
                    GroupCount = 1
                });
            }

            // * Append group guid to list of affected groups in patch entry
            if (!patchUpdateTableRow.AffectedGroupGuids.Contains(patchDevice.ParentGuid))
            {
                patchUpdateTableRow.AffectedGroupGuids.Add(patchDevice.ParentGuid);
            }
        }

        /// <summary>
        /// Builds a new row for a patch ID and status pair not yet in the table, starting at one
        /// affected device in that device's parent group.
        /// </summary>
        private static PatchUpdateTableRowModel CreatePatchUpdateTableRow(PatchDashboardDataModel patchDashboardModel, PatchInfo patchInfo, string patchId, Device device)
        {
            PatchUpdateTableRowModel patchUpdateTableRow = ConvertToPatchUpdateRow(patchInfo);
            patchUpdateTableRow.AffectedDevices = 1;

            // We need to be able to find out if this is the first update registry, or there is already one, i.e duplicated patch.
            // SO, we need to retrive all patches and filter by Title and Date (and compute the update ID) and then fill the flag.
            patchUpdateTableRow.DuplicatePatch = (patchDashboardModel.PatchUpdatesTable.FirstOrDefault(piMod => piMod.ID.Equals(patchId)) != null);

            // * Try to retrive group count by guid
            FilteredItemByGroup groupCount = patchUpdateTableRow.GroupCounts.Find(x => x.GroupGuid == device.ParentGuid);

            // * If there was already a count on that group, add to it
            if (groupCount != null)
            {
                groupCount.GroupCount++;
            }
            else
            // * Otherwise, we need to create the entry
            {
                patchUpdateTableRow.GroupCounts.Add(new FilteredItemByGroup
                {
                    GroupGuid = device.ParentGuid,
                    GroupCount = 1
                });
            }

            // * Append group guid to list of affected groups in patch entry
            if (!patchUpdateTableRow.AffectedGroupGuids.Contains(device.ParentGuid))
            {
                patchUpdateTableRow.AffectedGroupGuids.Add(device.ParentGuid);
            }

            return patchUpdateTableRow;
        }

        /// <summary>
        /// Only Missing and Failed records count toward severity, so the severity donut shows the
        /// impact of patches still needing attention. A record with any other status, or with an
        /// impact outside the five cases, adds nothing.
        /// </summary>
        private static void UpdateSeverityDonutModelTotalsWithPatchInfo(PatchSeverityDonutModel severityDonutModel, PatchInfo patchInfo)
        {
            if (patchInfo.Status == PatchStatus.Missing || patchInfo.Status == PatchStatus.Failed)   // Calculate severity donut model totals for non-installed and non-approved patches
            {
                switch (patchInfo.Impact)
                {
                    case PatchImpact.Critical:
                        ++severityDonutModel.TotalCritical;
                        return;
                    case PatchImpact.Important:
                        ++severityDonutModel.TotalImportant;
                        return;
                    case PatchImpact.Low:
                        ++severityDonutModel.TotalLow;
                        return;
                    case PatchImpact.Moderate:
                        ++severityDonutModel.TotalModerate;
                        return;
                    case PatchImpact.Undefined:
                        ++severityDonutModel.TotalUndefined;
                        return;
                }
            }
        }

        /// <summary>
        /// Adds one to the total for the record's status. A status outside the five cases adds
        /// nothing.
        /// </summary>
        private static void UpdateDonutModelTotalsWithPatchInfo(PatchStatusesDonutModel patchStatusDonutModel, PatchInfo patchInfo)
        {
            switch (patchInfo.Status)
            {
                case PatchStatus.Approved:
                    ++patchStatusDonutModel.TotalApproved;
                    return;
                case PatchStatus.Failed:
                    ++patchStatusDonutModel.TotalFailed;
                    return;
                case PatchStatus.Ignored:
                    ++patchStatusDonutModel.TotalIgnored;
                    return;
                case PatchStatus.Installed:
                    ++patchStatusDonutModel.TotalInstalled;
                    return;
                case PatchStatus.Missing:
                    ++patchStatusDonutModel.TotalMissing;
                    return;
            }
        }

        /// <summary>
        /// Builds two chart series from the service's summary history for the active tenant. Each
        /// point is [milliseconds since 1970, count], one for installed and one for missing
        /// patches, in the order the service returns them. A null history gives empty series.
        /// </summary>
        public static PatchInstallChartModel GetPatchInstallChartData()
        {
            PatchInstallChartModel patchInstallModel = new PatchInstallChartModel();

            List<PatchSummary> patchHistory = RemotePatchReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetPatchesSummary(AuthenticationHelper.ActiveTenant);

            if (patchHistory != null)
            {
                patchHistory.ForEach(patchSummary =>
                {
                    patchInstallModel.PatchInstallData.Add(new Double[] { MilliTimeStamp(patchSummary.Date), patchSummary.TotalInstalled });
                    patchInstallModel.PatchMissingData.Add(new Double[] { MilliTimeStamp(patchSummary.Date), patchSummary.TotalMissing });
                });
            }

            return patchInstallModel;
        }


        /// <summary>
        /// Measures the time from 1970-01-01 to dt in milliseconds, using raw ticks, so
        /// DateTime.Kind is not taken into account. For example, 1970-01-02 gives 86,400,000.
        /// </summary>
        private static Double MilliTimeStamp(DateTime dt)
        {
            DateTime dtStart = new DateTime(1970, 01, 01);

            TimeSpan ts = new TimeSpan(dt.Ticks - dtStart.Ticks);

            return ts.TotalMilliseconds;
        }

        /// <summary>
        /// Any impact outside the listed cases maps to Undefined.
        /// </summary>
        public static PatchImpactModel Convert(PatchImpact impact)
        {
            switch(impact)
            {
                case PatchImpact.Critical: return PatchImpactModel.Critical;
                case PatchImpact.Important: return PatchImpactModel.Important;
                case PatchImpact.Low: return PatchImpactModel.Low;
                case PatchImpact.Moderate: return PatchImpactModel.Moderate;
                case PatchImpact.Undefined: return PatchImpactModel.Undefined;
                default: return PatchImpactModel.Undefined;
            }
        }

        /// <summary>
        /// A major version upgrade is reported as IsMajorVer regardless of its UpdateType. An
        /// unlisted UpdateType maps to the enum's default value.
        /// </summary>
        public static PatchUpdateTypeModel ConvertPatchUpdateType(PatchInfo pi)
        {
            // * If it is a major upgrade, flag it as so
            if(pi.IsMajorVersionUpgrade)
            {
                return PatchUpdateTypeModel.IsMajorVer;
            }

            switch (pi.UpdateType)
            {
                case PatchUpdateType.Critical: return PatchUpdateTypeModel.Critical;
                case PatchUpdateType.FeaturePack: return PatchUpdateTypeModel.FeaturePack;
                case PatchUpdateType.Functional: return PatchUpdateTypeModel.Functional; 
                case PatchUpdateType.ServicePack: return PatchUpdateTypeModel.ServicePack;
                default: return default(PatchUpdateTypeModel);
            }
        }

        /// <summary>
        /// An unlisted status maps to the enum's default value.
        /// </summary>
        public static PatchStatusModel Convert(PatchStatus status)
        {
            switch (status)
            {
                case PatchStatus.Missing: return PatchStatusModel.Missing;
                case PatchStatus.Installed: return PatchStatusModel.Installed;
                case PatchStatus.Failed: return PatchStatusModel.Failed;
                case PatchStatus.Approved: return PatchStatusModel.Approved;
                case PatchStatus.Ignored: return PatchStatusModel.Ignored;
                default: return default(PatchStatusModel);
            }
        }

        /// <summary>
        /// Builds the plain table row. Unlike ConvertToPatchUpdateTableRowModel it copies no
        /// InstalledDate or ScanDate and returns the base row type.
        /// </summary>
        public static PatchUpdateTableRowModel ConvertToPatchUpdateRow(PatchInfo pi)
        {
            return new PatchUpdateTableRowModel
            {
                ID = PatchManagementDashboardHelper.GetPatchUpdateID(pi.Title, pi.Date),
                PatchDigest = pi.PatchDigest,
                Application = pi.Application,
                Date = pi.Date,
                Impact = PatchManagementDashboardHelper.Convert(pi.Impact),
                Title = pi.Title,
                Type = ConvertPatchUpdateType(pi),
                Status = PatchManagementDashboardHelper.Convert(pi.Status),
                Vendor = pi.Vendor,
                IsUninstallable = pi.IsUninstallable,
                IsDeployable = pi.IsDeployable
            };
        }

        /// <summary>
        /// Returns a PatchCardDataModel through the row type. ConvertToPatchCard relies on this,
        /// because it casts the result back to a card.
        /// </summary>
        public static PatchUpdateTableRowModel ConvertToPatchUpdateTableRowModel(PatchInfo pi)
        {
            return new PatchCardDataModel
            {
                ID = PatchManagementDashboardHelper.GetPatchUpdateID(pi.Title, pi.Date),
                PatchDigest = pi.PatchDigest,
                Application = pi.Application,
                Date = pi.Date,
                Impact = PatchManagementDashboardHelper.Convert(pi.Impact),
                Title = pi.Title,
                Type = ConvertPatchUpdateType(pi),
                Status = PatchManagementDashboardHelper.Convert(pi.Status),
                Vendor = pi.Vendor,
                IsUninstallable = pi.IsUninstallable,
                IsDeployable = pi.IsDeployable,
                InstalledDate = pi.InstalledDate,
                ScanDate = pi.ScanDate,
            };
        }

        /// <summary>
        /// Builds a card from the first record in the tuple. The caller must pass a tuple that has
        /// at least one record.
        /// </summary>
        public static PatchCardDataModel ConvertToPatchCard(Tuple<List<PatchDescription>, List<PatchInfo>> patchInfoTuple, 
            string lang)
        {
            PatchInfo piInfo = patchInfoTuple.Item2.FirstOrDefault();

            PatchCardDataModel piCard = (PatchCardDataModel)ConvertToPatchUpdateTableRowModel(piInfo);

            piCard.BulletinID = piInfo.BulletinID;
            piCard.QNumber = piInfo.QNumber;
            piCard.Hostname = piInfo.Hostname;
            piCard.LocationURL = piInfo.LocationURL;
            // AffectedSoftware arrives as one ';'-separated string and becomes one list entry per
            // part; empty parts are kept.
            piCard.AffectedSoftware = piInfo.AffectedSoftware.Split(new char[] { ';' }).ToList<string>();
            piCard.ScanDate = piInfo.ScanDate;


            if (patchInfoTuple.Item1 != null)
            {
                // The language is matched by prefix, ignoring case, so "en" matches "en-US". With
                // no matching description, the first description carried on the record is used,
                // and with none of those the text is "N/A". When the tuple has no description list
                // at all, the text is "N/A" even if the record carries descriptions.
                PatchDescription pDesc = patchInfoTuple.Item1.FirstOrDefault(patchDesc => patchDesc.Language.StartsWith(lang, StringComparison.InvariantCultureIgnoreCase));

                if (pDesc != null)
                    piCard.Description = pDesc.Description;
                else 
                    if (piInfo.Descriptions == null || piInfo.Descriptions.Count == 0)
                       piCard.Description = "N/A";
                    else
                        if (piInfo.Descriptions.Count > 0) piCard.Description = piInfo.Descriptions[0].Description; // * First Update's Description is shown. 
            }
            else piCard.Description = "N/A";

            return piCard;
        }

    }

}
