/*
 * Turns asset tracking data from the remote asset tracking service into UI card models, reads and
 * saves a group's asset tracking policy through the remote configuration service, and starts scans
 * and reads service status. The device and home page readers each get a client through
 * RemoteAssetTracking.Singleton for the current user and tenant. They log any exception and return
 * an empty or zeroed result instead of throwing. The policy methods share one path: a relation
 * from FindGroupPolicyRelation or GetAssetTrackingRelationForGroup holds the policy, GetModel maps
 * that policy to an AssetTrackingModel, and UpdateNeccessaryFieldsFromModel maps a model's
 * schedule back onto a policy. SavePolicySettingsForGrp, unlike the readers, logs and rethrows
 * whatever it catches, and all logging goes to System.Diagnostics.Trace under one category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using SoftwareCategory = LANDETRO.SEP.UI.Models.Device.SoftwareCategory;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Store.Base.Data;
using LANDETRO.SEP.UI.Gateway;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Home.Ram;
using LANDETRO.SEP.UI.Models.Home.Software;
using LANDETRO.SEP.UI.Models.Services;
using LANDETRO.SEP.UI.Resources;

namespace LANDETRO.SEP.UI.Helpers
{
    public class AssetTrackingHelper : HelperBase
    {
        /// <summary>
        /// Trace category passed with every message written by LogError, LogWarning and LogInfo.
        /// </summary>
        private const string Category = "AssetTrackingHelper";

        /// <summary>
        /// Label written into DeviceCardNetworkModel.Type. GetVirtualNetworkDevices,
        /// GetWirelessNetworkDevices and GetNetworkPhysicalDevices each pass one of these three
        /// labels, so cards from the three source lists can be told apart.
        /// </summary>
        private const string NetworkDeviceTypeVirtual = "Virtual";

        private const string NetworkDeviceTypeWireless = "Wireless";

        private const string NetworkDeviceTypePhysical = "Physical";


        #region Software

        /// <summary>
        /// Returns the software found on one device in one tenant as card models: generic software
        /// first, then each specific category. On any exception, including a failed authentication
        /// or service call, the error is logged and an empty list is returned, so a caller cannot
        /// tell a failure from a device with no software.
        /// </summary>
        public static List<DeviceCardSoftwareModel> GetSoftwareAssetTracking(string deviceName, string tenantName)
        {
            var returnList = new List<DeviceCardSoftwareModel>();
            try
            {
                // The service client is obtained on each call for the auto-authenticated user of
                // the current context and active tenant.
                var svcComm = RemoteAssetTracking.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
                returnList = ConvertToSoftwareModel(svcComm.GetAssetTrackingInfo(deviceName, tenantName));
            }
            catch (Exception e)
            {
                LogError("GetSoftwareAssetTracking() Failed.", e);
            }
            return returnList;
        }

        #endregion
        #region Hardware

        /// <summary>
        /// Same fetch as GetSoftwareAssetTracking, but the result is mapped to hardware cards.
        /// Failures are logged and yield an empty list.
        /// </summary>
        public static List<DeviceCardHardwareModel> GetHardwareAssetTracking(string deviceName, string tenantName)
        {
            var returnList = new List<DeviceCardHardwareModel>();
            try
            {
                var svcComm = RemoteAssetTracking.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
                returnList = ConvertToHardwareModel(svcComm.GetAssetTrackingInfo(deviceName, tenantName));
            }
            catch (Exception e)
            {
                LogError("GetHardwareAssetTracking() Failed.", e);
            }
            return returnList;
        }

        #endregion
        #region Home Page

        /// <summary>
        /// Starts from zero total and zero used, so that a null answer or an exception both give
        /// the home page 0 and 0 instead of an error.
        /// </summary>
        public static AverageRamInfo GetAverageRamInfo()
        {
            var returnValue = new AverageRamInfo(0, 0);
            try
            {
                var serviceModel = RemoteAssetTracking.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
                var averageRamInfo = serviceModel.GetRamInfo();
                if (averageRamInfo != null)
                {
                    // Only total and used physical memory are carried over from the service
                    // result.
                    returnValue = new AverageRamInfo(averageRamInfo.TotalPhysicalMemory, averageRamInfo.UsedPhysicalMemory);
                }
                else
                {
                    LogWarning("GetAverageRamInfo() returns null.");
                }
            }
            catch (Exception e)
            {
                LogError("GetAverageRamInfo() Failed.", e);
            }
            return returnValue;
        }

        /// <summary>
        /// The averages keep the defaults of a new AverageSoftwareInfo unless the service returns a
        /// non-null result. A null result is logged as a warning and an exception as an error.
        /// </summary>
        public static AverageSoftwareInfo GetAverageSoftwareInfo()
        {
            var returnValue = new AverageSoftwareInfo();
            try
            {
                var serviceModel = RemoteAssetTracking.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
                var softwareAverageInfo = serviceModel.GetSoftwareAverageInfo();
                if (softwareAverageInfo != null)
                {
                    // AppsUsed and BrowsersUsed are copied as they are, with no rounding or
                    // conversion.
                    returnValue.AverageApps = softwareAverageInfo.AppsUsed;
                    returnValue.AverageBrowsers = softwareAverageInfo.BrowsersUsed;
                }
                else
                {
                    LogWarning("GetAverageSoftwareInfo() returns null.");
                }
            }
            catch (Exception e)
            {
                LogError("GetAverageSoftwareInfo() Failed.", e);
            }
            return returnValue;
        }

        #endregion

        #region Policy settings

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <param name="csPolicy">The cs policy.</param>
        /// <returns></returns>
        public static AssetTrackingModel GetModel(AssetTrackingPolicy csPolicy)
        {
            // Enabled is always true here, and both callers in this class overwrite it with the
            // relation's Enabled. Schedule must be non-null, or the property reads throw.
            // Schedule.DayOfWeek feeds MonthlyDayOfWeek and DaysOfWeek feeds WeeklyDaysOfWeek, the
            // reverse of the mapping in UpdateNeccessaryFieldsFromModel.
            return new AssetTrackingModel
            {
                Enabled = true,
                Guid = csPolicy.Guid,
                Name = csPolicy.Name,
                ServiceType = "Asset Tracking",
                Date = csPolicy.Schedule.Date,
                DayOfMonth = ScheduleHelper.Convert(csPolicy.Schedule.DayOfMonth),
                MonthlyDayOfWeek = ScheduleHelper.Convert(csPolicy.Schedule.DayOfWeek),
                Occurrence = ScheduleHelper.Convert(csPolicy.Schedule.Occurrence),
                Time = BaseReturnModel.GetStringFromTimeSpan(csPolicy.Schedule.Time),
                WeeklyDaysOfWeek = ScheduleHelper.Convert(csPolicy.Schedule.DaysOfWeek)
            };
        }

        /// <summary>
        /// Determines whether the specified group unique identifier is policy enabled.
        /// </summary>
        /// <param name="groupGuid">The group unique identifier.</param>
        /// <returns></returns>
        public static bool IsPolicyEnabled(string groupGuid)
        {
            // Returns true only when the relation is enabled and an asset tracking policy is found
            // for it. Each path that finds no such policy logs an error and returns false.
            var csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            // The relation says whether the group inherits. If it does, the policy is looked up
            // through GetAssetTrackingRelationForGroup instead of this relation.
            var relation = csPolicies.FindGroupPolicyRelation(groupGuid, Service.AssetTracking);
            if (relation.Inherited)
            {
                // For an inheriting group, the returned relation's policies are searched for the
                // first one whose ServiceType is asset tracking.
                var parentPolicyRelation = csPolicies.GetAssetTrackingRelationForGroup(groupGuid);
                if (parentPolicyRelation.Policies != null && parentPolicyRelation.Policies.Count > 0)
                {
                    var policy = parentPolicyRelation.Policies.FirstOrDefault(policy1 => policy1.ServiceType == Service.AssetTracking) as AssetTrackingPolicy;
                    // The returned flag comes from the group's own relation, not from the relation
                    // that held the policy.
                    if (policy != null)
                        return relation.Enabled;
                    LogError("Relation returned for Group inheriting from has no Asset Tracking. policy");
                }
                else
                    LogError("Relation returned for Group inheriting from has no policy");
            }
            else
            {
                if (relation.Policies != null && relation.Policies.Count > 0)
                {
                    // A group with its own settings uses its last policy. If that policy is not an
                    // AssetTrackingPolicy, the cast yields null and the code falls through to the
                    // error and false.
                    var policy = relation.Policies.Last() as AssetTrackingPolicy;
                    if (policy != null)
                        return relation.Enabled;
                    LogError(
                        "Group called is marked as not inheriting policy but the relation does not have the Asset Tracking. policy associated to it");
                }
                else
                    LogError("Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
            }
            // Reached only after one of the four error logs above.
            return false;
        }

        /// <summary>
        /// Gets the policy model settings for GRP.
        /// </summary>
        /// <param name="groupGuid">The group unique identifier.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public static AssetTrackingModel GetPolicyModelSettingsForGrp(string groupGuid, out string groupName)
        {
            // Returns null when no asset tracking policy is found. groupName is still set, because
            // it is read from the relation before any branch, and the permission flags are filled
            // only on a non-null model.
            var csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;
            Group csParentGroup = null;
            AssetTrackingModel model = null;
            // The relation must have a Group, or the DisplayName read throws before any logging.
            var relation = csPolicies.FindGroupPolicyRelation(groupGuid, Service.AssetTracking);
            groupName = relation.Group.DisplayName;
            if (relation.Inherited)
            {
                var parentPolicyRelation = csPolicies.GetAssetTrackingRelationForGroup(groupGuid);
                if (parentPolicyRelation.Policies != null && parentPolicyRelation.Policies.Count > 0)
                {
                    var policy = parentPolicyRelation.Policies.FirstOrDefault(policy1 => policy1.ServiceType == Service.AssetTracking) as AssetTrackingPolicy;
                    if (policy != null)
                    {
                        // GetModel sets Enabled to true, so the relation's real state replaces it
                        // here.
                        model = GetModel(policy);
                        model.Enabled = relation.Enabled;
                        model.InheritFromParent = relation.Inherited;
                        // For an inheriting group, the parent fields name the group of the
                        // relation that holds the policy.
                        model.InheritFromParentGuid = parentPolicyRelation.Group.Guid;
                        model.InheritFromParentName = parentPolicyRelation.Group.DisplayName;
                    }
                    else
                    {
                        LogError("Relation returned for Group inheriting from has no Asset Tracking. policy");
                        model = null;
                    }
                }
                else
                {
                    LogError("Relation returned for Group inheriting from has no policy");
                    model = null;
                }
            }
            else
            {
                if (relation.Policies != null && relation.Policies.Count > 0)
                {
                    var policy = relation.Policies.Last() as AssetTrackingPolicy;
                    if (policy != null)
                    {
                        model = GetModel(policy);
                        model.Enabled = relation.Enabled;
                        model.InheritFromParent = relation.Inherited;
                        csParentGroup = relation.Group;
                        // For the root group, the parent fields point back at the group itself and
                        // its display name. Any other group resolves the asset tracking relation
                        // of relation.Group's ParentGuid and shows that relation's group.
                        if (groupGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
                        {
                            model.InheritFromParentGuid = groupGuid;
                            model.InheritFromParentName = groupName;
                        }
                        else
                        {
                            // The returned relation must have a Group, or the two reads below
                            // throw.
                            var parentRelation = csPolicies.GetAssetTrackingRelationForGroup(csParentGroup.ParentGuid);
                            model.InheritFromParentGuid = parentRelation.Group.Guid;
                            model.InheritFromParentName = parentRelation.Group.DisplayName;
                        }
                    }
                    else
                    {
                        LogError(
                            "Group called is marked as not inheriting policy but the relation does not have the Asset Tracking. policy associated to it");
                        model = null;
                    }
                }
                else
                {
                    LogError(
                        "Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
                    model = null;
                }
            }

            // If there is a model, add permission settings and return it
            if (model != null)
            {
                // Permissions are checked against the requested group, not against the group the
                // policy was inherited from.
                model.UserAllowedToModify = PermissionsHelper.IsUserAllowedToModifyPolicySettings(groupGuid);
                model.UserAllowedToDisable = PermissionsHelper.IsUserAllowedToDisablePolicies(groupGuid);
                model.UserAllowedToDefineExceptions = PermissionsHelper.IsUserAllowedToDefinePolicyExceptions(groupGuid);
            }
            return model;
        }

        /// <summary>
        /// Gets the default asset tracking policy.
        /// </summary>
        /// <returns>
        /// default asset tracking policy
        /// </returns>
        public static AssetTrackingPolicy GetDefaultATPolicy()
        {
            var toRet = new AssetTrackingPolicy();
            toRet.Guid = Guid.NewGuid().ToString();
            toRet.Schedule = new Schedule
            {
                Occurrence =
                    ScanOccurrence.Weekly,
                DayOfWeek = DayOfWeek.Tuesday,
                DaysOfWeek = new List<DayOfWeek> { DayOfWeek.Tuesday },
                Time = new TimeSpan(17, 0, 0),
                DayOfMonth = LANDETRO.SEP.Core.ConfigurationService.Base.Policies.DayOfMonth.First,
                MonthlyDayOfWeek = DayOfWeek.Monday
            };
            toRet.EnableAlerts = false;
            toRet.Enabled = true;
            toRet.PolicyGroupAssignments = new List<GroupPolicyRelation>();
            toRet.Version = 1;
            return toRet;
        }

        /// <summary>
        /// Saves the policy settings for GRP.
        /// </summary>
        /// <param name="groupGuid">The group unique identifier.</param>
        /// <param name="updatedModel">The updated model.</param>
        /// <exception cref="System.Exception">
        /// Failed at did not match group
        /// </exception>
        public static void SavePolicySettingsForGrp(string groupGuid, AssetTrackingModel updatedModel)
        {
            // Groups and policies are loaded outside the try, so a failure here propagates without
            // the error log below. The steps run in this order: permission check, enabled state,
            // inheritance, the policy itself, then the assignment back to CSPolicies.
            var csGroups = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            var csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;
            try
            {
                // Guids are matched case-insensitively, and the first match wins if duplicates
                // exist.
                Group csGroup = csGroups.Groups.Where(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                if (csGroup != null)
                {
                    // The relation is read before EnablePolicies and InheritPolicies change
                    // anything, so csGroupAssigned and csCurrPolicy describe the state before this
                    // save.
                    var relation = csPolicies.GetAssetTrackingRelationForGroup(csGroup.Guid);
                    var csGroupAssigned = relation.Group;
                    // Takes the last policy of the relation, as the reads do. Its schedule is only
                    // changed in the update branch below, where the relation belongs to this group.
                    var csCurrPolicy = relation.Policies.LastOrDefault() as AssetTrackingPolicy;
                    // Changing the enabled state needs the disable permission, and saving with the
                    // same state skips the check. Throwing here, before EnablePolicies, leaves the
                    // policies unchanged. The catch below logs the exception and rethrows it.
                    if (relation.Enabled != updatedModel.Enabled)
                    {
                        if (!PermissionsHelper.IsUserAllowedToDisablePolicies(csGroup.Guid))
                        {
                            throw new UIInternalException("AccessDenied");
                        }

                    }

                    // Called on every save, even when the enabled state did not change.
                    csPolicies.EnablePolicies(groupGuid, updatedModel.Enabled, Service.AssetTracking);
                    // The root group is always set to not inherit, whatever the model's
                    // InheritFromParent says.
                    if (groupGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        csPolicies.InheritPolicies(groupGuid, false, Service.AssetTracking);
                    }
                    else
                    {
                        csPolicies.InheritPolicies(groupGuid, updatedModel.InheritFromParent, Service.AssetTracking);
                    }


                    // Schedule changes are written only when the model does not inherit. An
                    // inheriting group's policy is not touched by this method.
                    if (!updatedModel.InheritFromParent)
                    {
                        // Example: group B inherits from group A and the user turns inheritance
                        // off. The relation read earlier belongs to A, so B gets a new default
                        // policy with the model's schedule, and A's policy is not edited.
                        AssetTrackingPolicy csNewPolicy = null;
                        // When the relation's group is not the group being saved, the policy in
                        // effect came from another group. That means this group has no policy of
                        // its own yet, so a default policy is created, given the model's schedule,
                        // and added for this group, as it is when the relation holds no asset
                        // tracking policy. Otherwise the group's existing policy is updated.
                        if (csCurrPolicy == null || !csGroupAssigned.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase))
                        {
                            LogInfo(string.Format("Adding policy for group {0} since no policy was specified for the group",
                                groupGuid));
                            csNewPolicy = GetDefaultATPolicy();
                            // The default schedule from GetDefaultATPolicy is replaced entirely by
                            // the model's schedule. The new Guid, Version 1 and the other defaults
                            // stay.
                            csNewPolicy = UpdateNeccessaryFieldsFromModel(csNewPolicy, updatedModel);
                            csPolicies.AddPolicy(csNewPolicy, groupGuid, Service.AssetTracking);
                        }
                        else
                        {
                            LogInfo(string.Format("Updating policy for group {0}", groupGuid));
                            // The fetched policy object is changed in place before it is passed to
                            // UpdatePolicy.
                            csCurrPolicy = UpdateNeccessaryFieldsFromModel(csCurrPolicy, updatedModel);
                            csPolicies.UpdatePolicy(csCurrPolicy, groupGuid);
                        }
                    }
                    // The modified CSPolicies object is assigned back through the property of a
                    // fresh singleton lookup.
                    RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies = csPolicies;
                }
                else
                {
                    LogError("Failed at did not match group");
                    // When no group matches, the error is logged here and then logged again by the
                    // catch below before it is rethrown.
                    throw new Exception("Failed at did not match group");
                }
            }
            catch (Exception e)
            {
                LogError("Failed at SavePolicySettingsForGrp - Asset Tracking. ", e);
                // A bare throw keeps the original stack trace, so AccessDenied and other errors
                // reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Updates the neccessary fields from model.
        /// </summary>
        /// <param name="csATPolicy">The cs asset tracking policy.</param>
        /// <param name="updatedModel">The updated model.</param>
        /// <returns></returns>
        private static AssetTrackingPolicy UpdateNeccessaryFieldsFromModel(AssetTrackingPolicy csATPolicy, AssetTrackingModel updatedModel)
        {
            // Replaces the whole Schedule of the given policy and returns the same instance, since
            // csPolicy is only another reference to it. Schedule properties not set in the
            // initializer, such as Date and MonthlyDayOfWeek, take whatever a newly constructed
            // Schedule holds, not their previous values.
            var csPolicy = csATPolicy;

            // DayOfWeek comes from MonthlyDayOfWeek and DaysOfWeek from WeeklyDaysOfWeek, matching
            // how GetModel reads them. Time is parsed from the model's string by
            // GetTimeSpanFromString.
            csATPolicy.Schedule = new Schedule
            {
                Occurrence = ScheduleHelper.Convert(updatedModel.Occurrence),
                DaysOfWeek = ScheduleHelper.Convert(updatedModel.WeeklyDaysOfWeek),
                DayOfWeek = ScheduleHelper.Convert(updatedModel.MonthlyDayOfWeek),
                DayOfMonth = ScheduleHelper.Convert(updatedModel.DayOfMonth),
                Time = BaseReturnModel.GetTimeSpanFromString(updatedModel.Time)
            };
            return csPolicy;
        }
        #endregion

        #region Helper: Convert functions

        /// <summary>
        /// Converts AssetTrackingInfo to model for device cards
        /// </summary>
        private static List<DeviceCardSoftwareModel> ConvertToSoftwareModel(AssetTrackingInfo assetTrackingInfo)
        {
            // A null info object or null Software gives an empty list. Output order is generic
            // software first, in source order, then the fifteen specific categories in the fixed
            // order below.
            var toReturnList = new List<DeviceCardSoftwareModel>();
            if (assetTrackingInfo != null && assetTrackingInfo.Software != null)
            {
                //generic software
                if (assetTrackingInfo.Software.GenericSoftware != null)
                {
                    // Generic entries are flat records read directly: Publisher becomes Vendor,
                    // and the category is always Other. Unlike the specific entries, these items
                    // have no null check.
                    foreach (var software in assetTrackingInfo.Software.GenericSoftware)
                    {
                        toReturnList.Add(new DeviceCardSoftwareModel
                        {
                            Category = SoftwareCategory.Other,
                            Name = software.Name,
                            Vendor = software.Publisher,
                            Version = software.Version
                        });
                    }
                }

                //specific software
                var softwaresSpecificSoftware = assetTrackingInfo.Software.SpecificSoftware;
                // Any category list may be null. GetSoftwareModels returns an empty list for null,
                // so AddRange never receives null.
                if (softwaresSpecificSoftware != null)
                {
                    //AntiPhishingSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.AntiPhishingSoftware, SoftwareCategory.AntiPhishing));
                    //AntivirusSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.AntivirusSoftware, SoftwareCategory.AntiVirus));
                    //BackupClientSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.BackupClientSoftware, SoftwareCategory.BackupClient));
                    //DataLossPreventionSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.DataLossPreventionSoftware, SoftwareCategory.DataLossPrevention));
                    //DeviceAccessControlSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.DeviceAccessControlSoftware, SoftwareCategory.DeviceAccessControl));
                    //DiskEncryptionSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.DiskEncryptionSoftware, SoftwareCategory.DiskEncryption));
                    //FirewallSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.FirewallSoftware, SoftwareCategory.Firewall));
                    //HealthAgentSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.HealthAgentSoftware, SoftwareCategory.HealthAgent));
                    //InstantMessengerSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.InstantMessengerSoftware, SoftwareCategory.InstantMessanger));
                    //P2pSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.P2pSoftware, SoftwareCategory.P2P));
                    //PatchManagementSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.PatchManagementSoftware, SoftwareCategory.PatchManagement));
                    //UrlFilteringSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.UrlFilteringSoftware, SoftwareCategory.UrlFiltering));
                    //VirtualMachineSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.VirtualMachineSoftware, SoftwareCategory.VirtualMachine));
                    //VpnClientSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.VpnClientSoftware, SoftwareCategory.VpnClient));
                    //WebBrowserSoftware
                    toReturnList.AddRange(GetSoftwareModels(softwaresSpecificSoftware.WebBrowserSoftware, SoftwareCategory.WebBrowser));
                }
            }

            return toReturnList;
        }

        /// <summary>
        /// Entries whose Software is null are skipped, so a category can yield fewer cards than it
        /// has relations.
        /// </summary>
        private static List<DeviceCardSoftwareModel> GetSoftwareModels(IEnumerable<SoftwareRelation> softwares, SoftwareCategory category)
        {
            var values = new List<DeviceCardSoftwareModel>();

            if (softwares == null)
            {
                return values;
            }

            foreach (var value in softwares)
            {
                if (value.Software != null)
                {
                    values.Add(CreateDeviceCardSoftwareModel(value, category));
                }
            }
            return values;
        }

        private static DeviceCardSoftwareModel CreateDeviceCardSoftwareModel(SoftwareRelation software, SoftwareCategory category)
        {
            // Vendor comes from VendorName here, whereas generic software uses Publisher.
            return new DeviceCardSoftwareModel()
            {
                Category = category,
                Name = software.Software.Name,
                Vendor = software.Software.VendorName,
                Version = software.Software.Version
            };
        }

        /// <summary>
        /// Converts AssetTrackingInfo to model for device cards
        /// </summary>
        private static List<DeviceCardHardwareModel> ConvertToHardwareModel(AssetTrackingInfo assetTrackingInfo)
        {
            // A null info object or null Hardware gives an empty list. Each section is
            // null-checked here because the Get helpers iterate without checking. Cards come out
            // in this order: storage devices, drives, memory, processors, motherboard, display
            // adapters, wired, wireless and virtual network devices, USB, then other devices.
            // Memory and motherboard add at most one card each.
            var toReturnList = new List<DeviceCardHardwareModel>();

            if (assetTrackingInfo != null && assetTrackingInfo.Hardware != null)
            {
                //Storage devices
                if (assetTrackingInfo.Hardware.StorageDevices != null)
                {
                    toReturnList.AddRange(GetStorageDevices(assetTrackingInfo));
                }

                //Drives
                if (assetTrackingInfo.Hardware.Drives != null)
                {
                    toReturnList.AddRange(GetDrives(assetTrackingInfo));
                }

                //Memory
                if (assetTrackingInfo.Hardware.Memory != null)
                {
                    toReturnList.Add(CreateDeviceCardMemoryModel(assetTrackingInfo.Hardware.Memory));
                }

                //Processror
                if (assetTrackingInfo.Hardware.Processors != null)
                {
                    toReturnList.AddRange(GetProcessors(assetTrackingInfo));
                }

                //Motherboard
                if (assetTrackingInfo.Hardware.Motherboard != null)
                {
                    toReturnList.Add(CreateDeviceCardMotherboardModel(assetTrackingInfo.Hardware.Motherboard));
                }

                //DisplayAdapters
                if (assetTrackingInfo.Hardware.DisplayAdapters != null)
                {
                    toReturnList.AddRange(GetDisplays(assetTrackingInfo));
                }

                //WiredDevices
                if (assetTrackingInfo.Hardware.WiredPhysicalDevices != null)
                {
                    toReturnList.AddRange(GetNetworkPhysicalDevices(assetTrackingInfo));
                }

                //WirelessDevices
                if (assetTrackingInfo.Hardware.WirelessPhysicalDevices != null)
                {
                    toReturnList.AddRange(GetWirelessNetworkDevices(assetTrackingInfo));
                }

                //VirtualDevices
                if (assetTrackingInfo.Hardware.VirtualDevices != null)
                {
                    toReturnList.AddRange(GetVirtualNetworkDevices(assetTrackingInfo));
                }

                //UsbDevice
                if (assetTrackingInfo.Hardware.UsbDevices != null)
                {
                    toReturnList.AddRange(GetUsbs(assetTrackingInfo));
                }

                //Other Physical Devices
                if (assetTrackingInfo.Hardware.HardwareDevices != null)
                {
                    toReturnList.AddRange(GetOtherDevices(assetTrackingInfo));
                }
            }

            return toReturnList;
        }

        /// <summary>
        /// Like the other list helpers below, this one needs a non-null source list, which
        /// ConvertToHardwareModel checks before calling. It produces one card per entry, in source
        /// order.
        /// </summary>
        private static List<DeviceCardHardwareModel> GetProcessors(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.Processors)
            {
                values.Add(CreateDeviceCardProcessorModel(value));
            }

            return values;
        }

        private static List<DeviceCardHardwareModel> GetDisplays(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.DisplayAdapters)
            {
                values.Add(CreateDeviceCardDisplayModel(value));
            }

            return values;
        }

        /// <summary>
        /// The three network helpers differ only in their source list and in the type label they
        /// pass to CreateDeviceCardNetworkModel.
        /// </summary>
        private static List<DeviceCardHardwareModel> GetNetworkPhysicalDevices(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.WiredPhysicalDevices)
            {
                values.Add(CreateDeviceCardNetworkModel(value, NetworkDeviceTypePhysical));
            }

            return values;
        }

        private static List<DeviceCardHardwareModel> GetWirelessNetworkDevices(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.WirelessPhysicalDevices)
            {
                values.Add(CreateDeviceCardNetworkModel(value, NetworkDeviceTypeWireless));
            }

            return values;
        }

        private static List<DeviceCardHardwareModel> GetVirtualNetworkDevices(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.VirtualDevices)
            {
                values.Add(CreateDeviceCardNetworkModel(value, NetworkDeviceTypeVirtual));
            }

            return values;
        }

        private static List<DeviceCardHardwareModel> GetUsbs(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.UsbDevices)
            {
                values.Add(CreateDeviceCardUsbModel(value));
            }

            return values;
        }

        private static List<DeviceCardHardwareModel> GetOtherDevices(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.HardwareDevices)
            {
                values.Add(CreateDeviceCardOtherModel(value));
            }

            return values;
        }

        private static List<DeviceCardHardwareModel> GetDrives(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();

            foreach (var value in assetTrackingInfo.Hardware.Drives)
            {
                values.Add(CreateDeviceCardDriveModel(value));
            }

            return values;
        }

        private static List<DeviceCardHardwareModel> GetStorageDevices(AssetTrackingInfo assetTrackingInfo)
        {
            var values = new List<DeviceCardHardwareModel>();
            foreach (var value in assetTrackingInfo.Hardware.StorageDevices)
            {
                values.Add(CreateDeviceCardStorageDevicesModel(value));
            }

            return values;
        }

        private static DeviceCardOtherModel CreateDeviceCardOtherModel(HardwareDevice otherDevice)
        {
            // ClassGuid is shown as HardwareClass.
            return new DeviceCardOtherModel()
            {
                DeviceHardwareType = HardwareType.Other,
                Manufacturer = otherDevice.Manufacturer,
                Name = otherDevice.Name,
                Detail = otherDevice.Description,
                HardwareClass = otherDevice.ClassGuid,
                Vendor = otherDevice.Vendor
            };
        }

        private static DeviceCardUsbModel CreateDeviceCardUsbModel(UsbDevice usb)
        {
            // Description fills both Detail and Type.
            return new DeviceCardUsbModel()
            {
                DeviceHardwareType = HardwareType.USB,
                Manufacturer = usb.Manufacturer,
                Name = usb.Name,
                Detail = usb.Description,
                Vendor = usb.Vendor,
                Type = usb.Description
            };
        }

        /// <summary>
        /// Used for wired, wireless and virtual cards alike, whatever the parameter is named, and
        /// type is the label chosen by the caller. Vendor is shown as Manufacturer and CardName as
        /// Hardware.
        /// </summary>
        private static DeviceCardNetworkModel CreateDeviceCardNetworkModel(NetworkCard wirelessPhysicalDevice,
            string type)
        {
            return new DeviceCardNetworkModel()
            {
                DeviceHardwareType = HardwareType.Network,
                Hardware = wirelessPhysicalDevice.CardName,
                Type = type,
                Manufacturer = wirelessPhysicalDevice.Vendor,
                Name = wirelessPhysicalDevice.Name,
                Detail = wirelessPhysicalDevice.Description,
                MacAddress = wirelessPhysicalDevice.MacAddress,
                IpAddress = wirelessPhysicalDevice.IpAddresses,
                NetworkMask = wirelessPhysicalDevice.Nmask,
                Dhcp = wirelessPhysicalDevice.DhcpEnabled,
                DhcpServer = wirelessPhysicalDevice.DhcpServer,
                Dns = wirelessPhysicalDevice.DnsServers,
                Gateway = wirelessPhysicalDevice.Gateways,
                Status = wirelessPhysicalDevice.Status,
                Hostname = wirelessPhysicalDevice.HostName
            };
        }

        private static DeviceCardDisplayModel CreateDeviceCardDisplayModel(DisplayAdapter display)
        {
            return new DeviceCardDisplayModel()
            {
                DeviceHardwareType = HardwareType.Display,
                Manufacturer = display.Manufacturer,
                Name = display.Name,
                Detail = display.Description,
                Type = display.InterfaceType
            };
        }

        /// <summary>
        /// BiosReleaseDate is turned into text with its own ToString(), so the shown format follows
        /// that type's default. The board product name becomes the card name.
        /// </summary>
        private static DeviceCardMotherboardModel CreateDeviceCardMotherboardModel(Motherboard hardwareMotherboard)
        {
            return new DeviceCardMotherboardModel()
            {
                DeviceHardwareType = HardwareType.Motherboards,
                Manufacturer = hardwareMotherboard.BoardManufacturer,
                Name = hardwareMotherboard.BoardProductName,
                Detail = hardwareMotherboard.Description,
                SerialNumber = hardwareMotherboard.SerialNumber,
                BiosSerialNumber = hardwareMotherboard.BiosSerialNumber,
                BiosName = hardwareMotherboard.BiosName,
                BiosReleaseDate = hardwareMotherboard.BiosReleaseDate.ToString(),
                BiosVendor = hardwareMotherboard.BiosVendor,
                Version = hardwareMotherboard.BoardVersion
            };
        }

        /// <summary>
        /// Vendor fills both Manufacturer and Vendor, and Model becomes Name.
        /// </summary>
        private static DeviceCardProcessorModel CreateDeviceCardProcessorModel(AssetTrackingProcessor processor)
        {
            return new DeviceCardProcessorModel()
            {
                DeviceHardwareType = HardwareType.Processors,
                Manufacturer = processor.Vendor,
                Vendor = processor.Vendor,
                Speed = processor.Speed,
                Name = processor.Model,
                Detail = processor.Description
            };
        }

        private static DeviceCardMemoryModel CreateDeviceCardMemoryModel(Memory memory)
        {
            // Manufacturer, Name and Detail are empty strings. The four memory figures are copied
            // without unit conversion, unlike drive space.
            return new DeviceCardMemoryModel()
            {
                DeviceHardwareType = HardwareType.Memory,
                Manufacturer = string.Empty,
                Name = string.Empty,
                Detail = string.Empty,
                MemoryFree = memory.FreePhysicalMemory,
                MemoryTotal = memory.PhysicalMemory,
                VMemoryFree = memory.FreeVirtualMemory,
                VMemoryTotal = memory.VirtualMemory,
            };
        }

        private static DeviceCardDriveModel CreateDeviceCardDriveModel(Drive drive)
        {
            // The drive's Name serves as both Name and Partition, and its file system as Detail.
            // Both sizes are converted to whole gigabytes.
            return new DeviceCardDriveModel()
            {
                DeviceHardwareType = HardwareType.Drives,
                Manufacturer = string.Empty,
                Name = drive.Name,
                Detail = drive.FileSystem,
                Partition = drive.Name,
                SpaceFree = ConvertFromBytesToGigaBytes(drive.FreeSpace),
                SpaceTotal = ConvertFromBytesToGigaBytes(drive.TotalSpace)
            };
        }

        private static long ConvertFromBytesToGigaBytes(long bytes)
        {
            // Integer division by 1,073,741,824 truncates. For example, 5,368,709,120 bytes gives
            // 5 and 1,500,000,000 bytes gives 1, and anything under 1 GiB shows as 0.
            return bytes / (long)Math.Pow(1024, 3);
        }

        private static DeviceCardStorageDevicesModel CreateDeviceCardStorageDevicesModel(StorageDevice storageDevice)
        {
            // MediaType is shown through its ToString(). MountedPartitions, Size and SerialNumber
            // are copied as they are.
            return new DeviceCardStorageDevicesModel()
            {
                DeviceHardwareType = HardwareType.StorageDevices,
                Manufacturer = storageDevice.Manufacturer,
                Type = storageDevice.MediaType.ToString(),
                Interface = storageDevice.InterfaceType,
                Name = storageDevice.Name,
                Partition = storageDevice.MountedPartitions,
                Size = storageDevice.Size,
                SerialNumber = storageDevice.SerialNumber
            };
        }

        #endregion

        #region Helper Methods
        private static void LogError(string msg, Exception ex = null)
        {
            // When an exception is given, the message includes the exception's ToString(), which
            // carries its type, message and stack trace.
            if (ex != null)
                System.Diagnostics.Trace.WriteLine(
                    string.Format("ERROR: {0} - {1}", msg, ex), Category);
            else
                System.Diagnostics.Trace.WriteLine(
                    string.Format("ERROR: {0}", msg), Category);
        }

        private static void LogWarning(string msg)
        {
            // Warnings and info lines use the same category but carry no exception text.
            System.Diagnostics.Trace.WriteLine(
                string.Format("WARNING: {0}", msg), Category);
        }

        private static void LogInfo(string msg)
        {
            System.Diagnostics.Trace.WriteLine(
                string.Format("Info: {0}", msg), Category);
        }
        #endregion


        #region AT Job Service Status

        /// <summary>
        /// Gets the service settings.
        /// </summary>
        /// <returns></returns>
        public static ATServiceStatusModel GetServiceSettings()
        {
            LogInfo("GetServiceSettings() => ATServiceStatusModel");
            // Reads the licensing info for asset tracking, reduces it to service info through
            // ServicesHelper, and wraps that in the status model. No errors are caught here.
            ATServiceStatusModel svcStatusModel = new ATServiceStatusModel(ServicesHelper.ExtractServiceInfoFromLicense(LicensingHelper.GetLicensingInfo(ServiceTypeModel.AssetTracking)));
            // The string concatenation calls the model's ToString().
            LogInfo("ATServiceStatusModel=" + svcStatusModel);
            return svcStatusModel;
        }

        /// <summary>
        /// Saves the service settings.
        /// </summary>
        /// <param name="svcStatusModel">The service status model.</param>
        public static void SaveServiceSettings(ATServiceStatusModel svcStatusModel)
        {
            // Hands the model straight to ServicesHelper.SaveServiceInfo, with no logging or error
            // handling here.
            ServicesHelper.SaveServiceInfo(svcStatusModel);
        }

        /// <summary>
        /// runs asset tracking scan on devices
        /// </summary>
        /// <param name="devices"></param>
        public static void RunAssetTrackingScan(List<string> devices)
        {
            // The device list is joined for logging before the try. string.Join throws
            // ArgumentNullException for a null list, and that exception is outside the catch
            // below.
            LogInfo(string.Format("RunAssetTrackingScan devices={0}", string.Join(",", devices)));
            try
            {
                var csDevices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSDevices;
                // Scans are started one device at a time in list order, each inside
                // GlobalTryCatch, and the client is looked up again for each device.
                devices.ForEach(device =>
                {
                    LogInfo(string.Format("RunAssetTrackingScan device={0}", device));
                    GlobalTryCatch(() =>
                    {
                        // The tenant comes from AuthenticationHelper.ActiveTenant, not from a
                        // parameter.
                        RemoteAssetTracking.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).StartScanAssetTracking(device, AuthenticationHelper.ActiveTenant);
                    });

                }
                );
            }
            catch (SEPGWException exception)
            {
                // If a gateway exception with the JobAlreadyExists code reaches this catch, it
                // becomes a UIInternalException keyed "JobAlreadyExists". Other gateway errors are
                // rethrown unchanged, and other exception types are not caught here.
                if (exception.ErrorCode == SEPUIError.JobAlreadyExists)
                {
                    throw new UIInternalException("JobAlreadyExists");
                }
                throw;                
            }
        }
        #endregion
    }
}
