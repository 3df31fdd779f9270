/*
 * Reads and writes service-level settings for the UI. It counts licensed services, turns a
 * licensing account record into a ServiceStatusModel, and reads and saves the global antivirus
 * exclusions and device black and white lists. Each remote access goes through a configuration or
 * licensing singleton obtained with the current context's authentication. Saving replaces the
 * global lists on a fetched CSServices object and assigns it back. It then enables the service for
 * the chosen groups and registers it with licensing, or disables it for all groups, and last
 * refreshes device license status.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.UserSearcher.Base;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Services;
using LANDETRO.SEP.UI.Models.Settings.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using Acm = LANDETRO.SEP.Core.ControllerManager.Base;
using Cg = LANDETRO.SEP.Core.Reporting.Base;
using Co = LANDETRO.SEP.Core.ConfigurationService;
using Cpeu = LANDETRO.SEP.Core.PEU.Base;
using Cus = LANDETRO.SEP.Core.UserSearcher.Base;
using GroupModel = LANDETRO.SEP.UI.Models.Group.GroupModel;
using Ltm = LANDETRO.SEP.Core.Licensing.Base;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Static helpers that log through HelperBase's LogInfo and LogError under the ServicesHelper
    /// category.
    /// </summary>
    public class ServicesHelper : HelperBase
    {
        // Used for logging
        private const string _cat = "ServicesHelper";
		
		public static int GetServicesCount()
        {
            // A fixed count, not derived from ServiceTypeModel or licensing data.
            return (3);
        }

        public static int GetEnabledServicesCount()
        {
            int cnt = 0;

            // Walks every ServiceTypeModel value and counts those LicensingHelper reports as
            // enabled.
            foreach (ServiceTypeModel serviceType in Enum.GetValues(typeof(ServiceTypeModel)).Cast<ServiceTypeModel>())
            {
                if (serviceType == ServiceTypeModel.Unknown)
                    continue; // Skip since it is not used for licensing.
                if (LicensingHelper.IsServiceEnabled(serviceType))
                    cnt++;
            }

            return (cnt);
        }

        public static ServiceStatusModel ExtractServiceInfoFromLicense(LicensingAccountInfoModel licInfo)
        {
            ServiceStatusModel svcStatus = new ServiceStatusModel();

            // Only the first service entry of the account is read. An account with no entries gets
            // an empty LicensingServiceInfoModel, and the counts keep their defaults.
            if (licInfo.Services.Count > 0)
            {
                svcStatus.ServiceInfoModel = licInfo.Services[0];
            }
            else
            {
                svcStatus.ServiceInfoModel = new LicensingServiceInfoModel();
            }

            try
            {
                // The device count comes from the first service's EnabledDevs, and if reading it
                // throws, the error is logged and the count set to zero.
                if ((licInfo.Services != null) && (licInfo.Services.Count > 0))
                    svcStatus.DevicesManaged = licInfo.Services[0].EnabledDevs;
            }
            catch (Exception ex)
            {
                LogError(ex, _cat, "Failed getting enabled devices in GetServiceSettings");
                svcStatus.DevicesManaged = 0;
            }

            try
            {
                if ((licInfo.Services != null) && (licInfo.Services.Count > 0))
                {
                    // GroupsActiveOn supplies both the group count and the Guid list stored in
                    // GrpGuidsWithSvcEnabled, the property SaveServiceInfo reads to pick groups to
                    // enable.
                    svcStatus.GroupsManaged = licInfo.Services[0].GroupsActiveOn.Count();
                    svcStatus.GrpGuidsWithSvcEnabled = licInfo.Services[0].GroupsActiveOn.Select(g => g.Guid).ToList();

                    // License status
                    switch (licInfo.Services[0].Status)
                    {
                        // Overused is shown to the UI the same way as Expired.
                        case LicServiceStatusModel.Overused:
                        case LicServiceStatusModel.Expired:
                            svcStatus.ServiceLicenseStatus = ServiceLicenseStatusEnumModel.Expired;
                            break;

                        // A service that was never bought, is disabled or whose recovery period
                        // ran out is shown as open to a trial.
                        case LicServiceStatusModel.NotPurchased:
                        case LicServiceStatusModel.ServiceDisabled:
                        case LicServiceStatusModel.RecoverExpired:
                            svcStatus.ServiceLicenseStatus = ServiceLicenseStatusEnumModel.TrialPossible;
                            break;

                        case LicServiceStatusModel.Valid:
                            svcStatus.ServiceLicenseStatus = ServiceLicenseStatusEnumModel.Licensed;
                            break;

                        // Any other status leaves ServiceLicenseStatus at the model's default
                        // value.
                        default: break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex, _cat, "Failed getting enabled groups in GetServiceSettings");
                svcStatus.DevicesManaged = 0;
            }
            return (svcStatus);
        }

        public static List<ExclusionListModel> GetGlobalExclusion(bool setReadonly = false)
        {
            // Fetches the remote antivirus global exclusion list and converts it with
            // AVHelper.ConvertGlobal.
            return AVHelper.ConvertGlobal(LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices.AntivirusSettings.GlobalExclusionList);
        }

        public static List<DeviceExceptionModel> GetGlobalBlacklistedDevices()
        {
            // Each device exception row is converted with
            // EndPointControlHelper.ConvertDeviceException, and the whitelist getter below does
            // the same for the other list.
            return (LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices.EndPointControlSettings.GlobalBlacklistedDevices.Select(de => EndPointControlHelper.ConvertDeviceException(de)).ToList());
        }

        public static List<DeviceExceptionModel> GetGlobalWhitelistedDevices()
        {
            return (LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices.EndPointControlSettings.GlobalWhitelistedDevices.Select(de => EndPointControlHelper.ConvertDeviceException(de)).ToList());
        }

        // enable = False --> disable service as a whole for all groups.
        public static void EnableService(ServiceTypeModel serviceType, bool enable)
        {
            // Enabling passes a single "*" entry as the group list instead of specific group
            // Guids.
            if (enable)
            {
                GroupsHelper.SetGroupsServiceEnabledAndRestDisabledValue(new string[] { "*" }, serviceType);
                // Only patch management, antivirus and endpoint control are registered with
                // licensing; asset tracking is enabled on groups without registration.
                if ((serviceType == ServiceTypeModel.PatchManagement) || (serviceType == ServiceTypeModel.AntiVirus) || (serviceType == ServiceTypeModel.EndPointControl)) // Configured services
                    LANDETRO.SEP.UI.Gateway.Communication.RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(LicensingHelper.ConvertLicSvcModel(serviceType));
            }
            else
            {
                // Disabling changes groups only and makes no licensing call.
                GroupsHelper.DisableAllGroupsService(serviceType);
            }
        }

        public static void SaveServiceInfo(ServiceStatusModel svcStatus)
        {
            LogInfo("SaveServiceInfo ...", _cat);

            // Stays Unknown only until a branch below assigns it, and a null model throws before
            // the value is used.
            ServiceTypeModel serviceType = ServiceTypeModel.Unknown;

            // The model's runtime type picks the service. Order matters, because any non-null
            // model that matches none of the typed checks is handled as patch management.
            if (svcStatus is AVServiceStatusModel)
            {
                serviceType = ServiceTypeModel.AntiVirus;

                try
                {
                    AVServiceStatusModel avStatus = svcStatus as AVServiceStatusModel;
                    // Edits a local reference to the remote CSServices, which is assigned back
                    // through the singleton once both list steps are done.
                    CSServices cs = LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices;
                    // A null list is replaced with an empty one so the Count check below can run.
                    if (cs.AntivirusSettings.GlobalExclusionList == null)
                    {
                        cs.AntivirusSettings.GlobalExclusionList = new List<GlobalExclusionEntry>();
                    }

                    // remove all the elements to avoid key conflicts
                    if (cs.AntivirusSettings.GlobalExclusionList.Count > 0)
                    {
                        // Entries are gathered into a separate list before any removal call, so
                        // RemoveCustomExclusionEntry never runs inside the ForEach over the list
                        // it works on. Entries without a Path are left out.
                        List<GlobalExclusionEntry> removeList = new List<GlobalExclusionEntry>();
                        cs.AntivirusSettings.GlobalExclusionList.ForEach(globExcl =>
                        {
                            if (globExcl != null && globExcl.Path != null)
                                removeList.Add(globExcl);
                        });

                        removeList.ForEach((removeItem) =>
                        {
                            cs.AntivirusSettings.RemoveCustomExclusionEntry(removeItem.Path);
                        });
                    }
                    // convert and add the provided item list
                    cs.AntivirusSettings.GlobalExclusionList = AVHelper.ConvertGlobal(avStatus.GlobalExclusionList);
                    // The edited object is assigned back through a newly obtained configuration
                    // singleton.
                    LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices = cs;
                }
                catch (Exception ex)
                {
                    LogError(ex, _cat, "Failed saving service GlobalExclusionList");
                    // Rethrown after logging, so group enabling and the license status refresh are
                    // skipped when the lists cannot be saved.
                    throw ex;
                }
            }
            else if (svcStatus is ECServiceStatusModel)
            {
                serviceType = ServiceTypeModel.EndPointControl;

                try
                {
                    ECServiceStatusModel ecStatus = svcStatus as ECServiceStatusModel;
                    CSServices cs = LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices;

                    // Both device lists are made non-null before counting, as with the exclusion
                    // list.
                    if (cs.EndPointControlSettings.GlobalBlacklistedDevices == null)
                    {
                        cs.EndPointControlSettings.GlobalBlacklistedDevices = new List<DeviceExceptionRow>();
                    }
                    if (cs.EndPointControlSettings.GlobalWhitelistedDevices == null)
                    {
                        cs.EndPointControlSettings.GlobalWhitelistedDevices = new List<DeviceExceptionRow>();
                    }

                    // remove all the elements to avoid key conflicts
                    if (cs.EndPointControlSettings.GlobalBlacklistedDevices.Count > 0)
                    {
                        List<DeviceExceptionRow> removeList = new List<DeviceExceptionRow>();
                        cs.EndPointControlSettings.GlobalBlacklistedDevices.ForEach(exception =>
                        {
                            if (exception != null && exception.HardwareID != null)
                                removeList.Add(exception);
                        });

                        removeList.ForEach((removeItem) =>
                        {
                            // The first argument selects the list: true for the blacklist here,
                            // false for the whitelist below.
                            cs.EndPointControlSettings.RemoveGlobalExceptionListEntry(true, removeItem.HardwareID);
                        });
                    }
                    if (cs.EndPointControlSettings.GlobalWhitelistedDevices.Count > 0)
                    {
                        List<DeviceExceptionRow> removeList = new List<DeviceExceptionRow>();
                        cs.EndPointControlSettings.GlobalWhitelistedDevices.ForEach(exception =>
                        {
                            if (exception != null && exception.HardwareID != null)
                                removeList.Add(exception);
                        });

                        removeList.ForEach((removeItem) =>
                        {
                            cs.EndPointControlSettings.RemoveGlobalExceptionListEntry(false, removeItem.HardwareID);
                        });
                    }
                    // convert and add the provided item list
                    cs.EndPointControlSettings.GlobalBlacklistedDevices = ecStatus.GlobalBlackList.Select(de => EndPointControlHelper.ConvertExceptionModel(de)).ToList();
                    // Both lists are rebuilt from the model with ConvertExceptionModel, the
                    // model-to-row counterpart of the converter the getters use.
                    cs.EndPointControlSettings.GlobalWhitelistedDevices = ecStatus.GlobalWhiteList.Select(de => EndPointControlHelper.ConvertExceptionModel(de)).ToList();
                    LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices = cs;
                }
                catch (Exception ex)
                {
                    LogError(ex, _cat, "Failed saving service GlobalBlacklist and GlobalWhitelist");
                    throw ex;
                }
            }
            else if (svcStatus is ATServiceStatusModel)
            {
                // Asset tracking has no global lists to save, only the group step below.
                LogInfo("SaveServiceInfo ATServiceStatusModel ...", _cat);
                serviceType = ServiceTypeModel.AssetTracking;
            }
            else if (svcStatus != null)
            {
                // Any other non-null model, a plain ServiceStatusModel included, is treated as
                // patch management.
                serviceType = ServiceTypeModel.PatchManagement;
            }
            else
                throw new Exception("Unknown service type while saving service info");

            // DefaultEnabled chooses between enabling the listed groups and disabling the service
            // on all groups.
            if (svcStatus.ServiceInfoModel.DefaultEnabled)
            {
                try
                {
                    // Enables the service for the Guids in GrpGuidsWithSvcEnabled, then registers
                    // every service but asset tracking with licensing, as EnableService does.
                    GroupsHelper.SetGroupsServiceEnabledAndRestDisabledValue(svcStatus.GrpGuidsWithSvcEnabled, serviceType);
                    if (serviceType != ServiceTypeModel.AssetTracking)
                        LANDETRO.SEP.UI.Gateway.Communication.RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(LicensingHelper.ConvertLicSvcModel(serviceType));
                }
                catch (Exception ex)
                {
                    LogError(ex, _cat, "Failed saving service group guids enabled");
                    throw ex;
                }
            }
            else
            {
                try
                {
                    GroupsHelper.DisableAllGroupsService(serviceType);
                }
                catch (Exception ex)
                {
                    LogError(ex, _cat, "Failed saving service group disabling grp guids");
                    throw ex;
                }
            }
            // Runs only after either branch completes without throwing, so device license status
            // follows the new group settings.
            LicensingHelper.UpdateDeviceLicenseStatus();
        }
    }
}
