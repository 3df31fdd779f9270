/*
 * Builds the endpoint-control dashboard view models (donut charts, line chart, alert tables, alert
 * cards and temporary-access codes) from data fetched through RemoteEndpointControlReporting. Each
 * method that reads remote data first obtains the reporting object from
 * RemoteEndpointControlReporting.Singleton, passing the result of
 * AuthenticationHelper.AutoAuthUserWithCurrContextActTen(). The raw store types are then mapped
 * into UI models. The private converters turn alert statuses and device categories into their UI
 * enums, falling back to a default for unknown values. The class keeps no state between calls,
 * apart from the CATEGORY constant used for logging.
 */
using LANDETRO.SEP.Core.TempAccess.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using LANDETRO.SEP.UI.Gateway;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models.Dashboard.EndpointControl;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.TempAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using UI = LANDETRO.SEP.UI.Models.Dashboard.EndpointControl;


namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Stateless static helper; every public member can be called independently and in any order,
    /// since each fetches fresh data from the reporting service.
    /// </summary>
    public class EndPointControlDashboardHelper : HelperBase
    {
        /// <summary>
        /// Log category passed to LogError when GetECDeviceTabInfo fails.
        /// </summary>
        const string CATEGORY = "EndpointControlDashboardHelper";

        /// <summary>
        /// Combines both donut charts; each part makes its own remote call, so the two counts come
        /// from separate requests.
        /// </summary>
        public static DeviceControlDonutModel GetDeviceControlChartInfo()
        {
            return new DeviceControlDonutModel
            {
                EndpointControlAccessTypeDonutModel = GetAccessTypesChartInfo(),
                EndpointControlDeviceUsageDonutModel = GetDeviceUsageChartInfo()
            };
        }

        /// <summary>
        /// Only AccessAlerts is filled here; the policy flags of ECAlertsTableInfoModel are set
        /// only by GetECDeviceTabInfo.
        /// </summary>
        public static ECAlertsTableInfoModel GetAlertTableInfo()
        {
            return new ECAlertsTableInfoModel
            {
                AccessAlerts = GetAccessAlertTableModel()
            };
        }

        /// <summary>
        /// If the service returns no alert for the id, ConvertToAlertCardModel yields an empty card
        /// rather than null.
        /// </summary>
        public static AccessAlertCardModel GetAlertCardInfo(int id)
        {
            var communication = RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            DeviceAccessAlert alert = communication.GetAlert(id);

            return ConvertToAlertCardModel(alert);
        }

        /// <summary>
        /// The raw reply is converted by ConvertToTempAccessRequestCodeInfo, which turns the
        /// reply's code into an error message.
        /// </summary>
        public static TempAccessRequestCodeInfo GetRequestCodeInfo(string requestKey)
        {
            var communication = RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            var requestKeyInfo = communication.GetRequestKeyInfo(requestKey);

            return ConvertToTempAccessRequestCodeInfo(requestKeyInfo);
        }

        /// <summary>
        /// The UI key is converted to epoch seconds and a device-class bitmask before the request
        /// key is sent alongside it; ConvertToKeyStructure returns object, hence the cast.
        /// </summary>
        public static string GetAcccessCode(TempAccessKeyStructure keyStructure)
        {
            var communication = RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            var key = ConvertToKeyStructure(keyStructure) as KeyStructure;

            return communication.GetAccessCode(key, keyStructure.RequestKey);
        }

        /// <summary>
        /// A null alert produces a model with every property left at its default, so callers never
        /// receive null.
        /// </summary>
        private static AccessAlertCardModel ConvertToAlertCardModel(DeviceAccessAlert alert)
        {
            AccessAlertCardModel retval = new AccessAlertCardModel();

            if (alert != null)
            {
                retval.AlertStatus = ConvertAlertStatus(alert.Status);
                retval.Application = alert.ApplicationName;
                retval.ConnectivityPort = alert.ConnectivityPort;
                retval.Date = alert.Date;
                retval.Description = alert.Description;
                retval.DeviceCategory = ConvertDeviceCatergory(alert.Device);
                retval.DeviceName = alert.ComputerName;
                retval.FilePath = alert.FilePath;
                retval.ProcessId = alert.ProcessId;
                retval.ProductID = alert.ProductId;
                retval.RequestAccess = alert.RequestedAccess;
                retval.Serial = alert.Serial;
                retval.SystemClass = alert.SystemClass;
                retval.UserName = alert.UserName;
                retval.VendorID = alert.VendorId;
            }

            return retval;
        }

        /// <summary>
        /// Fetches every alert and filters locally by device, then adds the device's own and
        /// parent-group policy flags; any failure is logged under CATEGORY and rethrown to the
        /// caller.
        /// </summary>
        public static ECAlertsTableInfoModel GetECDeviceTabInfo(string deviceName)
        {
            try
            {
                var cr = new ECAlertsTableInfoModel();

                // A null alert list from the service is replaced by an empty sequence, so the
                // filter below always runs.
                var alerts = (RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllAlerts() ?? Enumerable.Empty<DeviceAccessAlert>()).ToList();
                // The device match uses string ==, which is an exact, case-sensitive comparison of
                // ComputerName.
                cr.AccessAlerts = alerts?.Where(da => da.ComputerName == deviceName).ToList().ConvertAll(ConvertDeviceAlertToAccessModel);
                cr.PolicyEnabled = DevicesHelper.IsECEnabledForDevice(deviceName);
                cr.GroupPolicyEnabled = DevicesHelper.IsDeviceParentGroupEnabled(ServiceTypeModel.EndPointControl, deviceName);
                return cr;
            }
            catch (Exception ex)
            {
                LogError(ex, CATEGORY, "Failed at GetECDeviceTabInfo()");
                throw ex;
            }
        }

        /// <summary>
        /// Passes the id list unchanged to the reporting service.
        /// </summary>
        public static void HideDeviceAlerts(List<int> deviceAlertIds)
        {
            RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).HideDeviceAlerts(deviceAlertIds);
        }

        /// <summary>
        /// Returns an empty list when the service returns null, so table bindings always get a
        /// sequence.
        /// </summary>
        private static IEnumerable<ECDeviceAccessModel> GetAccessAlertTableModel()
        {
            var retval = new List<ECDeviceAccessModel>();

            var communication = RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            var alerts = communication.GetAllAlerts();
            if(alerts != null)
                foreach (var alert in alerts)
                    retval.Add(ConvertDeviceAlertToAccessModel(alert));

            return retval;
        }

        /// <summary>
        /// Builds two series with one point per summary, each point being [x, count]; x is the
        /// number of .NET ticks between 1970-01-01 and the summary date. For example, a date of
        /// 1970-01-02 gives x = 864000000000, because one day holds 86400 s × 10^7 ticks.
        /// </summary>
        public static EPSLineChartModel GetDeviceControlLineChartInfo()
        {
            EPSLineChartModel retval = new EPSLineChartModel();

            var communication = RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            var alertSummaries = communication.GetDeviceAlertSummary();
            // With a null summary list, both series stay as the model created them.
            if (alertSummaries != null)
            {
                alertSummaries.ForEach(s =>
                {
                    retval.AllowAccessData.Add(new double[] {(s.Date - new DateTime(1970, 1, 1)).Ticks, s.TotalAllowed});
                    retval.BlockedAccessData.Add(new double[] { (s.Date - new DateTime(1970, 1, 1)).Ticks, s.TotalBlocked });
                });

            }

            return retval;
        }

        /// <summary>
        /// True when at least one group has the endpoint-control service enabled.
        /// </summary>
        public static bool IsECServiceEnabled()
        {
                return GroupsHelper.GetGroupsWithServiceEnabled(ServiceTypeModel.EndPointControl).Count > 0;
        }

        /// <summary>
        /// Produces a KeyStructure whose start and end are whole seconds since 1970-01-01, copies
        /// Duration, and packs the chosen device categories into a bitmask.
        /// </summary>
        private static object ConvertToKeyStructure(TempAccessKeyStructure key)
        {

            KeyStructure convertedKey = new KeyStructure();

            // StartDate supplies the day and StartTime the time of day added to it.
            DateTime startTime = key.StartDate.Add(key.StartTime);

            // The round trip through Windows file time shifts a Kind Local value to UTC, and the
            // result has Kind Utc; ToFileTimeUtc throws for values before the year 1601.
            startTime = DateTime.FromFileTimeUtc(startTime.ToFileTimeUtc());

            TimeSpan sinceStartEpoch = new TimeSpan();
            sinceStartEpoch = startTime.Subtract(new DateTime(1970, 1, 1));
            
            // Fractional seconds are truncated toward zero, so 1970-01-01 00:01:30.7 gives 90.
            int startSeconds = (int)sinceStartEpoch.TotalSeconds;
            convertedKey.StartTime = startSeconds;            

            // The end is derived the same way, reusing sinceStartEpoch for the offset.
            DateTime endTime = key.EndDate.Add(key.EndTime);
            endTime = DateTime.FromFileTimeUtc((endTime.ToFileTimeUtc()));
            sinceStartEpoch = endTime.Subtract(new DateTime(1970, 1, 1));
            int endSeconds = (int)sinceStartEpoch.TotalSeconds;
            convertedKey.EndTime = endSeconds;

            convertedKey.Duration = key.Duration;

            // Each DeviceCategory whose integer value is in DeviceClassess sets bit 2^value. For
            // example, a list holding 0 and 3 yields 1 | 8 = 9. Duplicates change nothing, and
            // numbers that match no enum member are ignored.
            foreach (var val in Enum.GetValues(typeof(DeviceCategory)))
            {
                int dc = (int) ((DeviceCategory) val);
                if (key.DeviceClassess.Contains(dc))
                    convertedKey.DeviceClasses |= (int) Math.Pow(2, dc);
            }

            return convertedKey;
        }

        /// <summary>
        /// If rkc is not a RequestKeyInfo, keyInfo is null and the first property read throws
        /// NullReferenceException.
        /// </summary>
        private static TempAccessRequestCodeInfo ConvertToTempAccessRequestCodeInfo(object rkc)
        {
            RequestKeyInfo keyInfo = rkc as RequestKeyInfo;

            TempAccessRequestCodeInfo retval = new TempAccessRequestCodeInfo();

            retval.DeviceIP = keyInfo.DeviceIp;

            // Every known code sets a message from the model's own methods, ValidKey included; any
            // other code leaves Error as an empty string.
            switch ((RequestKeyCode)keyInfo.RequestKeyCode)
            {
                case RequestKeyCode.AgentNotInstalled:
                    retval.Error = retval.GetAgentNotInstalledError();
                    break;
                case RequestKeyCode.InvalidRequesstKey:
                    retval.Error = retval.GetInvalidError();
                    break;
                case RequestKeyCode.NoDevice:
                    retval.Error = retval.GetNoDevicecError();
                    break;
                case RequestKeyCode.ValidKey:
                    retval.Error = retval.GeRequestCodeError();
                    break;

                default: 
                    retval.Error = "";
                    break;
            }

            return retval;
        }

        /// <summary>
        /// Sums counts keyed Allow into AllowedCount and Block into BlockedCount; any other status
        /// is skipped, and a null reply leaves both at their initial values.
        /// </summary>
        private static EndpointControlAccessTypeDonutModel GetAccessTypesChartInfo()
        {
            EndpointControlAccessTypeDonutModel retval = new EndpointControlAccessTypeDonutModel();

            var communication = RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            var accessCount = communication.GetAccessAlertCount();
            if(accessCount != null)
                foreach (KeyValuePair<AccessStatus, int> pair in accessCount)
                {
                    if (pair.Key == AccessStatus.Allow)
                    {
                        retval.AllowedCount += pair.Value;
                        continue;
                    }
                    if (pair.Key == AccessStatus.Block)
                    {
                        retval.BlockedCount += pair.Value;
                        continue;
                    }
                }

            return retval;
        }

        /// <summary>
        /// Adds each category's count to its matching counter; Others and any value not listed both
        /// go to OthersCount.
        /// </summary>
        private static EndpointControlDeviceUsageDonutModel GetDeviceUsageChartInfo()
        {
            EndpointControlDeviceUsageDonutModel retval = new EndpointControlDeviceUsageDonutModel();

            var communication = RemoteEndpointControlReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            var deviceUsageCount = communication.GetDeviceUsageCount();
            if(deviceUsageCount != null)
                foreach (KeyValuePair<DeviceCategory, int> pair in deviceUsageCount)
                {
                    switch (pair.Key)
                    {
                        case DeviceCategory.CDDVD:
                            retval.CDDVDCount += pair.Value;
                            break;
                        case DeviceCategory.FloppyDisk:
                            retval.FloppyDiskCount += pair.Value;
                            break;
                        case DeviceCategory.HID:
                            retval.HIDCount += pair.Value;
                            break;
                        case DeviceCategory.ImagingDevices:
                            retval.ImagingDevicesCount += pair.Value;
                            break;
                        case DeviceCategory.Modems:
                            retval.ModemsCount += pair.Value;
                            break;
                        case DeviceCategory.NetworkAdapters:
                            retval.NetworkAdaptersCount += pair.Value;
                            break;
                        case DeviceCategory.PDA:
                            retval.PDACount += pair.Value;
                            break;
                        case DeviceCategory.Printers:
                            retval.PrintersCount += pair.Value;
                            break;
                        case DeviceCategory.StorageDevices:
                            retval.StorageDevicesCount += pair.Value;
                            break;
                        case DeviceCategory.Others:
                        default:
                            retval.OthersCount += pair.Value;
                            break;
                    }
                }

            return retval;
        }

        /// <summary>
        /// The entry must be non-null, since its members are read directly; only the fields shown
        /// in the alert table are copied.
        /// </summary>
        private static ECDeviceAccessModel ConvertDeviceAlertToAccessModel(DeviceAccessAlert entry)
        {
            var retval = new ECDeviceAccessModel
            {
                Id = entry.Id,
                AccessStatus = ConvertAlertStatus(entry.Status),
                ApplicationName = entry.ApplicationName,
                Date = entry.Date,
                Description = entry.Description,
                DeviceCategory = ConvertDeviceCatergory(entry.Device),
                Machine = entry.ComputerName,
                User = entry.UserName
            };
            return retval;
        }

        /// <summary>
        /// Only Block maps to Block; Allow and every other status map to Allow.
        /// </summary>
        private static AccessStatusEnumModel ConvertAlertStatus(AccessStatus alertStatus)
        {
            switch (alertStatus)
            {
                case AccessStatus.Allow :
                    return AccessStatusEnumModel.Allow;
                case AccessStatus.Block :
                    return AccessStatusEnumModel.Block;
                default: return AccessStatusEnumModel.Allow;
            }
        }

        /// <summary>
        /// Each known category maps to the same-named UI value. Unlike the usage chart, an unknown
        /// category here maps to CDDVD, not Others.
        /// </summary>
        private static DeviceCategoryEnumModel ConvertDeviceCatergory(DeviceCategory deviceCategory)
        {
            switch (deviceCategory)
            {
                case DeviceCategory.CDDVD: return DeviceCategoryEnumModel.CDDVD;
                case DeviceCategory.FloppyDisk: return DeviceCategoryEnumModel.FloppyDisk;
                case DeviceCategory.HID: return DeviceCategoryEnumModel.HID;
                case DeviceCategory.ImagingDevices: return DeviceCategoryEnumModel.ImagingDevices;
                case DeviceCategory.Modems: return DeviceCategoryEnumModel.Modems;
                case DeviceCategory.NetworkAdapters: return DeviceCategoryEnumModel.NetworkAdapters;
                case DeviceCategory.Others: return DeviceCategoryEnumModel.Others;
                case DeviceCategory.PDA: return DeviceCategoryEnumModel.PDA;
                case DeviceCategory.Printers: return DeviceCategoryEnumModel.Printers;
                case DeviceCategory.StorageDevices: return DeviceCategoryEnumModel.StorageDevices;
                default:
                    return DeviceCategoryEnumModel.CDDVD;
            }
        }
    }
}
