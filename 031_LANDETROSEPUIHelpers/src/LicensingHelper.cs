/*
 * Builds the licensing view models that the settings screens show, and applies licensing-driven
 * changes to group service settings. Most calls go to two remote singletons. RemoteLicensingInfo
 * provides account, licence, registration and cart data. RemoteConfiguration provides group policy
 * relations and per-service device counts. The full GetLicensingInfo maps the account return code
 * to a status, then builds parallel plan and service lists from the licences and backfills the
 * three managed services. The other helpers reuse it: account registration, usage averaging and
 * the seat-limit check call it, and the converters translate between licence codes, UI service
 * types and configuration service types.
 */
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Settings.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Defines the <see cref="LicensingHelper" />
    /// </summary>
    public class LicensingHelper : HelperBase
    {
        /// <summary>
        /// Defines the _cat
        /// </summary>
        private const String _cat = "LicensingHelper";

        /// <summary>
        /// The ScanUsage
        /// </summary>
        public static void ScanUsage()
        {
            // Any failure is logged and swallowed, so callers never receive an exception from this
            // call and cannot tell whether the scan usage update happened.
            try
            {
                // Each call obtains the licensing singleton from the value that
                // AuthenticationHelper.AutoAuthUserWithCurrContextActTen returns, rather than
                // holding a reference between calls.
                RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).ScanUsage();
            }
            catch (Exception ex)
            {
                LogError(ex, _cat, "Failed updating scan usage");
            }
        }

        /// <summary>
        /// The UpdateDeviceLicenseStatus
        /// </summary>
        public static void UpdateDeviceLicenseStatus()
        {
            // As with ScanUsage, exceptions are logged and not rethrown, so a failed status update
            // is visible only in the log.
            try
            {
                RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).UpdateDeviceLicenseStatus();
            }
            catch (Exception ex)
            {
                LogError(ex, _cat, "Failed Updating Device License Status");
            }
        }

        /// <summary>
        /// The GetLicensingInfo
        /// </summary>
        /// <param name="forceRefresh">The <see cref="bool"/></param>
        /// <param name="execForSvcType">The <see cref="ExecuteMethodForSvc"/></param>
        /// <returns>The <see cref="LicensingAccountInfoModel"/></returns>
        public static LicensingAccountInfoModel GetLicensingInfo(Boolean forceRefresh, ExecuteMethodForSvc execForSvcType = ExecuteMethodForSvc.All)
        {
            // The model is created before any remote work so that a usable object, with at least
            // AccountStatus set, is returned on every path, including when both try blocks fail.
            LicensingAccountInfoModel licenseModel = new LicensingAccountInfoModel();
            try
            {
                // The default object matters when the remote call throws: the else branch below
                // still reads its Code and ErrorMessage for the log line instead of hitting a null
                // reference.
                AccountInfo remoteInfo = new AccountInfo();

                // The inner try covers only the remote fetch and its return-code mapping. A fetch
                // failure becomes LicenseInfoCollectionFailed here, while failures in the later
                // model building fall to the outer catch.
                try
                {
                    remoteInfo = RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetLicenseInfo(forceRefresh);
                    // Only Success leads to the detailed model below. AuthorizationFailed asks the
                    // user to sign in, and every other code, including unknown ones, is treated as
                    // a collection failure.
                    switch (remoteInfo.Code)
                    {
                        case ReturnCode.Success:
                            licenseModel.AccountStatus = AccountStatusModel.Authenticated;
                            break;
                        case ReturnCode.AuthorizationFailed:
                            licenseModel.AccountStatus = AccountStatusModel.AuthenticationRequired;
                            break;
                        default:
                            licenseModel.AccountStatus = AccountStatusModel.LicenseInfoCollectionFailed;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex, _cat, "Licensing info failed");
                    licenseModel.AccountStatus = AccountStatusModel.LicenseInfoCollectionFailed;
                }

                // Every status other than Authenticated skips plan and service building, so in
                // that case PlanInfo and Services keep whatever defaults the model constructor
                // gives them.
                if (licenseModel.AccountStatus == AccountStatusModel.Authenticated)
                {
                    licenseModel.LicensedUser = remoteInfo.UserName;
                    // A fixed accounts link is offered only to authenticated users; the else
                    // branch replaces it with a script no-op so the link does nothing.
                    licenseModel.LANDETROAccountsUrl = "https://accounts.vendor.example";

                    // Plans that Convert does not list explicitly come out as Enterprise.
                    licenseModel.PlanInfo.PlanType = LicensingHelper.Convert(remoteInfo.Plan);
                    licenseModel.PlanInfo.LicensedUser = remoteInfo.UserName;

                    // Evaluation accounts read the licensing configuration without a tenant
                    // argument, and all other plans read it for AuthenticationHelper.ActiveTenant.
                    // The result supplies the enabled-device counts used for each service.
                    CSLicensing csLicensing = remoteInfo.Plan == AccountPlan.Evaluation
                        ? RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetLicensing()
                        : RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetLicensingInfoForTenant(AuthenticationHelper.ActiveTenant);

                    UpdateLicenseModelWithServices(licenseModel, remoteInfo.Licenses, execForSvcType, csLicensing);
                }
                else
                {
                    // This branch also runs after the fetch threw, and the logged code then comes
                    // from the default AccountInfo, not from the server.
                    LogError($"Licensing info failed with {remoteInfo.Code.ToString()}: {remoteInfo.ErrorMessage}", _cat);
                    licenseModel.LicensedUser = String.Empty;
                    licenseModel.LANDETROAccountsUrl = "javascript:void(0);";
                }
            }
            catch (Exception ex)
            {
                // This catch can overwrite an Authenticated status set above: if plan conversion,
                // the configuration lookup or the service building throws, the caller gets a
                // partly filled model marked LicenseInfoCollectionFailed.
                licenseModel.AccountStatus = AccountStatusModel.LicenseInfoCollectionFailed;
                LogError(ex, _cat, "Failed while getting license info.");
            }

            return licenseModel;
        }

        /// <summary>
        /// The UpdateLicenseModelWithServices
        /// </summary>
        /// <param name="licenseModel">The <see cref="LicensingAccountInfoModel"/></param>
        /// <param name="licences">The <see cref="LicenseInfo"/> array</param>
        /// <param name="execForSvcType">The <see cref="ExecuteMethodForSvc"/></param>
        /// <param name="csLicensing">The <see cref="CSLicensing"/></param>
        private static void UpdateLicenseModelWithServices(LicensingAccountInfoModel licenseModel, LicenseInfo[] licences, ExecuteMethodForSvc execForSvcType, CSLicensing csLicensing)
        {
            // Licences are visited in the order the server returned them. Each one that passes the
            // filter adds one entry to PlanInfo.ServiceStatuses and one to Services, so the two
            // lists stay in step.
            for (var i = 0; i < licences.Length; i++)
            {
                if (IsServiceCodeValid(execForSvcType, licences[i].Service))
                {
                    // The plan expiry ends up as the latest end date among the included licences.
                    // For example, licences ending in March and in June leave June on the plan.
                    if (licences[i].LicenseEndDate > licenseModel.PlanInfo.ExpiryDate)
                    {
                        licenseModel.PlanInfo.ExpiryDate = licences[i].LicenseEndDate;
                    }

                    // The plan entry carries only the raw IsValid flag. The detailed status, with
                    // its expired, trial and grace states, goes into the service entry below.
                    licenseModel.PlanInfo.ServiceStatuses.Add(new LicenseServicePlanStatusModel
                    {
                        ServiceType = LicensingHelper.ConvertLicSvc(licences[i].Service),
                        Licensed = licences[i].IsValid
                    });

                    // The licensed seat total comes from the licence record, and EnabledDevs comes
                    // from the configuration device count for the matching configuration service.
                    // The two numbers come from different systems and are not reconciled here.
                    licenseModel.Services.Add(new LicensingServiceInfoModel
                    {
                        DefaultEnabled = IsServiceEnabledByDefault(LicensingHelper.ConvertLicSvc(licences[i].Service)),
                        ServiceType = LicensingHelper.ConvertLicSvc(licences[i].Service),
                        Status = ConvertToSvcStatus(licences[i]),
                        LicensedTotal = licences[i].DevicesAllowed,
                        EnabledDevs = csLicensing.GetDeviceCountForService(ConvertToCSSvc(licences[i].Service)),
                        ExpiryDate = licences[i].LicenseEndDate,
                        GroupsActiveOn = GroupsHelper.GetGroupsWithServiceEnabled(LicensingHelper.ConvertLicSvc(licences[i].Service))
                    });
                }
            }

            // The code backfills any of the three services that the account lacks with an
            // unlicensed, UNCONFIGURED entry. The screen therefore always gets one entry per
            // requested service, and the Any checks in RegisterLANDETROAccount can see
            // UNCONFIGURED.
            if (execForSvcType == LicensingHelper.ExecuteMethodForSvc.All || execForSvcType == LicensingHelper.ExecuteMethodForSvc.Antivirus)
            {
                if (licenseModel.PlanInfo.ServiceStatuses.FirstOrDefault(service => service.ServiceType == ServiceTypeModel.AntiVirus) == null)
                {
                    licenseModel.PlanInfo.ServiceStatuses.Add(GetDefaultLicSvcInfo(ServiceTypeModel.AntiVirus));
                }

                if (licenseModel.Services.FirstOrDefault(service => service.ServiceType == ServiceTypeModel.AntiVirus) == null)
                {
                    licenseModel.Services.Add(LicensingHelper.GetDefaultService(ServiceTypeModel.AntiVirus));
                }
            }

            if (execForSvcType == LicensingHelper.ExecuteMethodForSvc.All || execForSvcType == LicensingHelper.ExecuteMethodForSvc.PatchManagement)
            {
                if (licenseModel.PlanInfo.ServiceStatuses.FirstOrDefault(service => service.ServiceType == ServiceTypeModel.PatchManagement) == null)
                {
                    licenseModel.PlanInfo.ServiceStatuses.Add(GetDefaultLicSvcInfo(ServiceTypeModel.PatchManagement));
                }

                if (licenseModel.Services.FirstOrDefault(service => service.ServiceType == ServiceTypeModel.PatchManagement) == null)
                {
                    licenseModel.Services.Add(LicensingHelper.GetDefaultService(ServiceTypeModel.PatchManagement));
                }
            }

            if (execForSvcType == LicensingHelper.ExecuteMethodForSvc.All || execForSvcType == LicensingHelper.ExecuteMethodForSvc.EndPointControl)
            {
                if (licenseModel.PlanInfo.ServiceStatuses.FirstOrDefault(service => service.ServiceType == ServiceTypeModel.EndPointControl) == null)
                {
                    licenseModel.PlanInfo.ServiceStatuses.Add(GetDefaultLicSvcInfo(ServiceTypeModel.EndPointControl));
                }

                if (licenseModel.Services.FirstOrDefault(service => service.ServiceType == ServiceTypeModel.EndPointControl) == null)
                {
                    licenseModel.Services.Add(LicensingHelper.GetDefaultService(ServiceTypeModel.EndPointControl));
                }
            }

        }

        /// <summary>
        /// The IsServiceCodeValid
        /// </summary>
        /// <param name="execForSvcType">The <see cref="ExecuteMethodForSvc"/></param>
        /// <param name="serviceCode">The <see cref="ServiceCode"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool IsServiceCodeValid(LicensingHelper.ExecuteMethodForSvc execForSvcType, ServiceCode serviceCode)
        {
            // With All, every licence code passes the filter, whichever service it belongs to.
            if (execForSvcType == LicensingHelper.ExecuteMethodForSvc.All)
            {
                return true;
            }

            // The filter pairs Antivirus with the licence code PatchManagement, and
            // PatchManagement with ThirdPartySoftwarePatchManagement. This matches ConvertLicSvc,
            // so a filtered licence always converts to the service type the caller asked for.
            if (execForSvcType == LicensingHelper.ExecuteMethodForSvc.Antivirus && serviceCode == ServiceCode.PatchManagement)
            {
                return true;
            }

            if (execForSvcType == LicensingHelper.ExecuteMethodForSvc.PatchManagement && serviceCode == ServiceCode.ThirdPartySoftwarePatchManagement)
            {
                return true;
            }

            if (execForSvcType == LicensingHelper.ExecuteMethodForSvc.EndPointControl && serviceCode == ServiceCode.EndPointControl)
            {
                return true;
            }

            // Any other pairing, for example EndPointControl with a PatchManagement licence, is
            // excluded from the model.
            return false;
        }

        /// <summary>
        /// The GetLicensingInfo
        /// </summary>
        /// <param name="serviceTypeModel">The <see cref="ServiceTypeModel"/></param>
        /// <returns>The <see cref="LicensingAccountInfoModel"/></returns>
        public static LicensingAccountInfoModel GetLicensingInfo(ServiceTypeModel serviceTypeModel)
        {
            // This overload never queries the licensing service. It returns a single default entry
            // whose only live value is the enabled-device count from the active tenant's
            // configuration.
            LogInfo($"GetLicensingInfo() => Tenant={AuthenticationHelper.ActiveTenant}", _cat);
            // Because it starts from GetDefaultService, Status stays NotPurchased and
            // LicensedTotal stays 0 whatever the account actually owns.
            var licensingServiceInfoModel = GetDefaultService(serviceTypeModel);
            CSLicensing csLicensing = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetLicensingInfoForTenant(AuthenticationHelper.ActiveTenant);
            // If the tenant has no licensing configuration, EnabledDevs keeps the default of 0,
            // and the log line below shows that.
            if (csLicensing != null)
            {
                licensingServiceInfoModel.EnabledDevs = csLicensing.GetDeviceCountForService(GroupsHelper.ConvertToCSSvcType(serviceTypeModel));
            }
            LogInfo($"GetLicensingInfo() => EnabledDevs={licensingServiceInfoModel.EnabledDevs}", _cat);
            // The collection initializer adds to the Services list that the model already creates,
            // rather than assigning a new list, so this relies on that list being non-null after
            // construction.
            return new LicensingAccountInfoModel { Services = { licensingServiceInfoModel } };
        }

        #region LicensingHelpers

        /// <summary>
        /// The GetDefaultService
        /// </summary>
        /// <param name="svcType">The <see cref="ServiceTypeModel"/></param>
        /// <returns>The <see cref="LicensingServiceInfoModel"/></returns>
        public static LicensingServiceInfoModel GetDefaultService(ServiceTypeModel svcType)
        {
            // Builds the placeholder used for services the account has no licence for:
            // NotPurchased, zero seats, zero enabled devices and an expiry of DateTime.MinValue.
            // Default-enabled and the group list are still computed live, so each call also reads
            // the group policies.
            return new LicensingServiceInfoModel
            {
                DefaultEnabled = IsServiceEnabledByDefault(svcType),
                GroupsActiveOn = GroupsHelper.GetGroupsWithServiceEnabled(svcType),
                ServiceType = svcType,
                Status = LicServiceStatusModel.NotPurchased,
                LicensedTotal = 0,
                EnabledDevs = 0,
                ExpiryDate = DateTime.MinValue
            };
        }

        /// <summary>
        /// The GetDefaultLicSvcInfo
        /// </summary>
        /// <param name="svcType">The <see cref="ServiceTypeModel"/></param>
        /// <returns>The <see cref="LicenseServicePlanStatusModel"/></returns>
        public static LicenseServicePlanStatusModel GetDefaultLicSvcInfo(ServiceTypeModel svcType)
        {
            // This is the plan-side counterpart of GetDefaultService; it marks the service as
            // unlicensed with no other data.
            return new LicenseServicePlanStatusModel
            {
                ServiceType = svcType,
                Licensed = false
            };
        }

        /// <summary>
        /// The IsServiceEnabledByDefault
        /// </summary>
        /// <param name="svcType">The <see cref="ServiceTypeModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool IsServiceEnabledByDefault(ServiceTypeModel svcType)
        {
            // The value stays false only until a supported case overwrites it; unsupported types
            // never reach the return.
            bool status = false;
            switch (svcType)
            {
                case ServiceTypeModel.AntiVirus:
                    status = IsServiceEnabled(svcType);
                    break;
                case ServiceTypeModel.PatchManagement:
                    status = IsServiceEnabled(svcType);
                    break;
                case ServiceTypeModel.EndPointControl:
                    status = IsServiceEnabled(svcType);
                    break;
                case ServiceTypeModel.AssetTracking:
                case ServiceTypeModel.OperatingSystemAndSoftware:
                    status = IsServiceEnabled(svcType);
                    break;
                // Only the five listed service types are supported; any other type, including
                // Unknown, throws NotImplementedException. Each supported case just asks whether
                // any group currently has that service enabled.
                default:
                    throw new NotImplementedException();
            }
            return status;
        }

        /// <summary>
        /// The IsServiceEnabled
        /// </summary>
        /// <param name="svcType">The <see cref="ServiceTypeModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool IsServiceEnabled(ServiceTypeModel svcType)
        {
            bool enabled = false;
            // Every group-policy relation in the configuration is scanned, and the result is true
            // if at least one relation for this service is enabled. An empty relation list gives
            // false, and the order of relations does not change the answer, because the flag is
            // never reset to false.
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.Relations.ToList().ForEach(
                delegate (LANDETRO.SEP.Core.ConfigurationService.Base.Policies.GroupPolicyRelation relation)
                {
                    // The UI service type is first converted to the configuration service type
                    // through GroupsHelper, so this comparison happens in configuration terms.
                    if (relation.ServiceType == GroupsHelper.ConvertToCSSvcType(svcType) && relation.Enabled)
                    {
                        enabled = true;
                    }
                });
            return enabled;
        }

        /// <summary>
        /// The UpdateServicesSettings
        /// </summary>
        /// <param name="servicesSettings">The <see cref="List{LicensingServiceSettingModel}"/></param>
        public static void UpdateServicesSettings(List<LicensingServiceSettingModel> servicesSettings)
        {
            try
            {

                // Entries are applied in list order, and nothing is rolled back. If a registration
                // fails, the throw stops the remaining entries, while changes already made for
                // earlier entries stay in place.
                servicesSettings.ForEach(svcSettings =>
                {
                    if (svcSettings.EnabledByDefault)
                    {
                        // Registration with the licensing service must succeed before any group is
                        // changed. The UI type goes through ConvertLicSvcModel, which throws for
                        // types other than the three managed services.
                        if (RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(LicensingHelper.ConvertLicSvcModel(svcSettings.ServiceType)).Code == ReturnCode.Success)
                        {
                            // Only after a successful registration are the chosen group GUIDs and
                            // the service type passed to GroupsHelper to apply.
                            GroupsHelper.SetGroupsServiceEnabledAndRestDisabledValue(svcSettings.GroupGuids, svcSettings.ServiceType);
                        }
                        else
                        {
                            throw new Exception("Failed to register service with accounts.vendor.example");
                        }
                    }
                    else
                    {
                        // A service that is not enabled by default needs no registration;
                        // GroupsHelper.DisableAllGroupsService is simply called for its type.
                        GroupsHelper.DisableAllGroupsService(svcSettings.ServiceType);
                    }
                });
            }
            catch (Exception ex)
            {
                LogError(ex, _cat, "UpdateServicesSettings() failed while updating settings");
                // The bare rethrow keeps the original stack trace, so the caller sees the real
                // failure after it has been logged.
                throw;
            }
        }
        #endregion

        /// <summary>
        /// The RegisterLANDETROAccount
        /// </summary>
        /// <param name="username">The <see cref="string"/></param>
        /// <param name="password">The <see cref="string"/></param>
        /// <returns>The <see cref="LicensingAccountInfoModel"/></returns>
        public static LicensingAccountInfoModel RegisterLANDETROAccount(string username, string password)
        {
            // A fresh ReturnResult stands in when ValidateUser throws, so the catch can mark it
            // GeneralFailure and the status switch below still has a code to read.
            ReturnResult input = new ReturnResult();
            LicensingAccountInfoModel accountInfoModel = new LicensingAccountInfoModel();

            try
            {
                try
                {
                    input = RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).ValidateUser(username, password);
                }
                catch (Exception ex)
                {
                    LogError(ex, _cat, "Licensing validate user failed");
                    input.Code = ReturnCode.GeneralFailure;
                }

                if (input.Code == ReturnCode.Success)
                {
                    // The refresh is forced so that the model reflects the account that was just
                    // validated rather than any earlier cached data.
                    accountInfoModel = LicensingHelper.GetLicensingInfo(true);
                    // This records whether any step below changed licences or group settings, so
                    // the model is fetched again only once at the end, if needed.
                    bool serviceDefaultsUpdated = false;

                    // Each of the three services is checked only if some group currently has it
                    // enabled. A NotPurchased entry, which includes the backfilled placeholder,
                    // registers the service's licence code. An Invalid or Expired entry turns the
                    // service off in every group instead.
                    if (LicensingHelper.IsServiceEnabled(ServiceTypeModel.AntiVirus))
                    {
                        if (accountInfoModel.Services.Any(l => l.ServiceType == ServiceTypeModel.AntiVirus && l.Status == LicServiceStatusModel.NotPurchased))
                        {
                            // The licence code registered for AntiVirus is PatchManagement,
                            // following the same pairing as ConvertLicSvcModel.
                            RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(ServiceCode.PatchManagement);
                            serviceDefaultsUpdated = true;
                        }
                        else if (accountInfoModel.Services.Any(l => l.ServiceType == ServiceTypeModel.AntiVirus && (l.Status == LicServiceStatusModel.Invalid || l.Status == LicServiceStatusModel.Expired)))
                        {
                            GroupsHelper.DisableAllGroupsService(ServiceTypeModel.AntiVirus);
                            serviceDefaultsUpdated = true;
                        }
                    }

                    if (LicensingHelper.IsServiceEnabled(ServiceTypeModel.PatchManagement))
                    {
                        if (accountInfoModel.Services.Any(l => l.ServiceType == ServiceTypeModel.PatchManagement && l.Status == LicServiceStatusModel.NotPurchased))
                        {
                            // For PatchManagement, the licence code registered is
                            // ThirdPartySoftwarePatchManagement, again following
                            // ConvertLicSvcModel.
                            RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(ServiceCode.ThirdPartySoftwarePatchManagement);
                            serviceDefaultsUpdated = true;
                        }
                        else if (accountInfoModel.Services.Any(l => l.ServiceType == ServiceTypeModel.PatchManagement && (l.Status == LicServiceStatusModel.Invalid || l.Status == LicServiceStatusModel.Expired)))
                        {
                            GroupsHelper.DisableAllGroupsService(ServiceTypeModel.PatchManagement);
                            serviceDefaultsUpdated = true;
                        }
                    }

                    if (LicensingHelper.IsServiceEnabled(ServiceTypeModel.EndPointControl))
                    {
                        if (accountInfoModel.Services.Any(l => l.ServiceType == ServiceTypeModel.EndPointControl && l.Status == LicServiceStatusModel.NotPurchased))
                        {
                            RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(ServiceCode.EndPointControl);
                            serviceDefaultsUpdated = true;
                        }
                        else if (accountInfoModel.Services.Any(l => l.ServiceType == ServiceTypeModel.EndPointControl && (l.Status == LicServiceStatusModel.Invalid || l.Status == LicServiceStatusModel.Expired)))
                        {
                            GroupsHelper.DisableAllGroupsService(ServiceTypeModel.EndPointControl);
                            serviceDefaultsUpdated = true;
                        }
                    }

                    if (serviceDefaultsUpdated)
                    {
                        // A second forced fetch makes the returned model show the registrations or
                        // disabled groups produced above.
                        accountInfoModel = LicensingHelper.GetLicensingInfo(true);
                    }
                }

                // A rejected login with a non-blank username means the credentials were wrong. A
                // rejected login with a blank username falls to the switch below and becomes
                // AuthenticationRequired instead.
                if (input.Code == ReturnCode.AuthorizationFailed && !String.IsNullOrWhiteSpace(username))
                {
                    accountInfoModel.AccountStatus = AccountStatusModel.AuthenticationFailed;
                }
                else
                {
                    // This status replaces the one GetLicensingInfo set. For example, a successful
                    // validation reports Authenticated even if the fetched model had reported a
                    // collection failure.
                    switch (input.Code)
                    {
                        case ReturnCode.Success:
                            accountInfoModel.AccountStatus = AccountStatusModel.Authenticated;
                            break;
                        case ReturnCode.AuthorizationFailed:
                            accountInfoModel.AccountStatus = AccountStatusModel.AuthenticationRequired;
                            break;
                        default:
                            accountInfoModel.AccountStatus = AccountStatusModel.LicenseInfoCollectionFailed;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during the service adjustments or the status mapping ends here, and
                // the partly built model is still returned.
                accountInfoModel.AccountStatus = AccountStatusModel.LicenseInfoCollectionFailed;
                LogError(ex, _cat, "Failed while registering account and getting license info.");
            }
            finally
            {
                password = "";
            }

            return accountInfoModel;
        }

        /// <summary>
        /// The GetShoppingCartURL
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public static string GetShoppingCartURL()
        {
            // The fixed accounts address is the fallback, returned whenever the remote cart lookup
            // fails or gives nothing usable.
            string cartURL = "https://accounts.vendor.example";
            try
            {
                ShoppingCart sc = RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetShoppingCartUrl();
                // Only a Success code with a non-null PurchaseUrl replaces the fallback. Every
                // other outcome is logged and the default is kept.
                if (sc.Code == ReturnCode.Success)
                {
                    if (sc != null && sc.PurchaseUrl != null)
                    {
                        // AbsoluteUri gives the full escaped URL string, including the query
                        // string.
                        cartURL = sc.PurchaseUrl.AbsoluteUri;
                    }
                    else
                    {
                        LogError($"Getting shopping cart info failed with shop cart being null. Fail safe to default URL", _cat);
                    }
                }
                else
                {
                    LogError($"Getting shopping cart info failed with {sc.Code.ToString()}:{sc.ErrorMessage}. Fail safe to default URL", _cat);
                }
            }
            catch (Exception ex)
            {
                LogError(ex, _cat, "Getting shopping cart info failed. Fail safe to default URL");
            }

            return cartURL;
        }

        /// <summary>
        /// The GetLicenseUsage
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        public static int GetLicenseUsage()
        {
            // These two values accumulate the percentage total and the number of counted services,
            // and become the average below.
            int sumLicensedPercentage = 0, licServCnt = 0;

            // Usage is computed from the model without forcing a refresh.
            LicensingAccountInfoModel licensingAccountInfoModel = GetLicensingInfo(false);

            if (licensingAccountInfoModel != null)
            {
                foreach (LicensingServiceInfoModel licensingServiceInfo in licensingAccountInfoModel.Services)
                {
                    // OperatingSystemAndSoftware is always excluded. Among the other services,
                    // only those with Valid or Trial status count, so grace-period, expired,
                    // invalid and not-purchased entries add nothing.
                    if (licensingServiceInfo.ServiceType != ServiceTypeModel.OperatingSystemAndSoftware &&
                        (licensingServiceInfo.Status == LicServiceStatusModel.Valid ||
                         licensingServiceInfo.Status == LicServiceStatusModel.Trial))
                    {
                        sumLicensedPercentage += licensingServiceInfo.LicensedPercentage;
                        licServCnt++;
                    }
                }
            }

            if (sumLicensedPercentage > 0 && licServCnt > 0)
            {
                // Integer division truncates the average. For example, two counted services at 50
                // and 75 percent give 125 / 2 = 62. When nothing is counted, or the total is 0,
                // the method returns 0 without dividing.
                sumLicensedPercentage = sumLicensedPercentage / licServCnt;
            }
            return sumLicensedPercentage;
        }

        #region LicensingConverterUtility

        /// <summary>
        /// The ConvertToSvcStatus
        /// </summary>
        /// <param name="licInfo">The <see cref="LicenseInfo"/></param>
        /// <returns>The <see cref="LicServiceStatusModel"/></returns>
        public static LicServiceStatusModel ConvertToSvcStatus(LicenseInfo licInfo)
        {
            // The checks run in priority order: invalid beats expired, expired beats trial, and
            // trial beats grace period. For example, a licence that is both expired and trial
            // reports Expired.
            if (!licInfo.IsValid)
                return LicServiceStatusModel.Invalid;
            if (licInfo.IsExpired)
                return LicServiceStatusModel.Expired;
            if (licInfo.IsTrial)
                return LicServiceStatusModel.Trial;
            if (licInfo.InGracePeriod)
                return LicServiceStatusModel.GracePeriod;

            // Valid is reported only when the licence is valid and none of the expired, trial or
            // grace-period flags is set.
            return LicServiceStatusModel.Valid;
        }

        /// <summary>
        /// The Convert
        /// </summary>
        /// <param name="acctPlan">The <see cref="AccountPlan"/></param>
        /// <returns>The <see cref="PlanTypeModel"/></returns>
        public static PlanTypeModel Convert(AccountPlan acctPlan)
        {
            // Four plans map one to one, and every other AccountPlan value, including any added
            // later, becomes Enterprise.
            switch (acctPlan)
            {
                case AccountPlan.Individual:
                    return PlanTypeModel.Individual;
                case AccountPlan.SMB:
                    return PlanTypeModel.SMB;
                case AccountPlan.Evaluation:
                    return PlanTypeModel.Evaluation;
                case AccountPlan.Shared:
                    return PlanTypeModel.Shared;
                default:
                    return PlanTypeModel.Enterprise;
            }
        }

        /// <summary>
        /// The ConvertLicSvc
        /// </summary>
        /// <param name="svcCode">The <see cref="ServiceCode"/></param>
        /// <returns>The <see cref="ServiceTypeModel"/></returns>
        public static ServiceTypeModel ConvertLicSvc(ServiceCode svcCode)
        {
            // Licence codes map onto UI service types with a shift: PatchManagement becomes
            // AntiVirus and ThirdPartySoftwarePatchManagement becomes PatchManagement. Any code
            // outside the three becomes Unknown instead of throwing.
            switch (svcCode)
            {
                case ServiceCode.PatchManagement:
                    return ServiceTypeModel.AntiVirus;
                case ServiceCode.ThirdPartySoftwarePatchManagement:
                    return ServiceTypeModel.PatchManagement;
                case ServiceCode.EndPointControl:
                    return ServiceTypeModel.EndPointControl;
                default:
                    return ServiceTypeModel.Unknown;
            }
        }

        /// <summary>
        /// The ConvertLicSvcModel
        /// </summary>
        /// <param name="svcCode">The <see cref="ServiceTypeModel"/></param>
        /// <returns>The <see cref="ServiceCode"/></returns>
        public static ServiceCode ConvertLicSvcModel(ServiceTypeModel svcCode)
        {
            // This is the inverse of ConvertLicSvc for the three managed services. Any other type,
            // such as AssetTracking or Unknown, throws, so callers must pass one of the three.
            switch (svcCode)
            {
                case ServiceTypeModel.AntiVirus:
                    return ServiceCode.PatchManagement;
                case ServiceTypeModel.PatchManagement:
                    return ServiceCode.ThirdPartySoftwarePatchManagement;
                case ServiceTypeModel.EndPointControl:
                    return ServiceCode.EndPointControl;
                default:
                    throw new Exception("Unknwon Service type");
            }
        }

        /// <summary>
        /// The ConvertToCSSvc
        /// </summary>
        /// <param name="svcCode">The <see cref="ServiceCode"/></param>
        /// <returns>The <see cref="LANDETRO.SEP.Core.ConfigurationService.Base.Service"/></returns>
        public static LANDETRO.SEP.Core.ConfigurationService.Base.Service ConvertToCSSvc(ServiceCode svcCode)
        {
            // This maps licence codes onto configuration service types using the same pairing as
            // ConvertLicSvc, and throws for any other code.
            switch (svcCode)
            {
                case ServiceCode.PatchManagement:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Service.AntiVirus;
                case ServiceCode.ThirdPartySoftwarePatchManagement:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Service.PatchManagement;
                case ServiceCode.EndPointControl:
                    return LANDETRO.SEP.Core.ConfigurationService.Base.Service.EndPointControl;
                default:
                    throw new Exception("Uknown Service type");
            }
        }
        #endregion

        /// <summary>
        /// The ExceedLicenseLimit
        /// </summary>
        /// <param name="serviceType">The <see cref="ServiceTypeModel"/></param>
        /// <param name="groupGuids">The <see cref="List{string}"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool ExceedLicenseLimit(ServiceTypeModel serviceType, List<string> groupGuids)
        {
            bool exceedLicenseLimit = false;

            // A null or empty group list returns false at once, without contacting the licensing
            // service.
            if (groupGuids == null || groupGuids.Count == 0)
            {
                return exceedLicenseLimit;
            }

            // The cached licence list is searched for the licence code of the requested service.
            // ConvertLicSvcModel throws for types other than the three managed services, and that
            // exception reaches the caller.
            LicenseInfo licenseInfo = RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetLicenseInfo(false)
                .Licenses.FirstOrDefault(s => s.Service == LicensingHelper.ConvertLicSvcModel(serviceType));

            // If the account has no licence for this service, the service is registered before the
            // seat comparison is made.
            if (licenseInfo == null)
            {
                RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(LicensingHelper.ConvertLicSvcModel(serviceType));
                LogInfo("ExceedLicenseLimit: License created", _cat);
            }

            int newManagedDevices = 0;
            // The device totals of all the given groups are added together. For example, groups of
            // 10 and 15 devices give 25.
            groupGuids.ForEach(groupGuid =>
            {
                newManagedDevices += DevicesHelper.GetTotalDevicesInAGroup(groupGuid);
            });

            // Seats are read from the full model built without a forced refresh. Thanks to its
            // backfill, a managed service normally has at least a placeholder entry with 0 seats.
            LicensingServiceInfoModel licensingInfoForService = GetLicensingInfo(false).Services.FirstOrDefault(s => s.ServiceType == serviceType);

            if (licensingInfoForService != null)
            {
                // Only strictly more devices than seats counts as exceeding. With 25 seats, 25
                // devices gives false and 26 gives true; against a 0-seat placeholder, any device
                // at all exceeds.
                exceedLicenseLimit = newManagedDevices > licensingInfoForService.LicensedTotal;

                LogInfo($"ExceedLicenseLimit: {exceedLicenseLimit}, Managed Devices: {newManagedDevices}. Licensed Seats: {licensingInfoForService.LicensedTotal}", _cat);
            }
            else
            {
                // When the service has no entry at all, the method reports false, so the limit is
                // not enforced.
                LogError("ExceedLicenseLimit: Service not found: " + serviceType, _cat);
            }

            return exceedLicenseLimit;
        }

        /// <summary>
        /// Defines the services a licensing query is limited to
        /// </summary>
        public enum ExecuteMethodForSvc : int
        {
            /// <summary>
            /// All turns off the licence filter in IsServiceCodeValid, and each other value keeps
            /// only the licence code paired with that service there. The numbers do not follow the
            /// declaration order of the ServiceTypeModel cases.
            /// </summary>
            All = 0,
            PatchManagement = 1,
            Antivirus = 2,
            EndPointControl = 3,
        }
    }
}
