/*
 * Reads, converts and saves patch management policy settings for groups, moving values between the
 * configuration service's policy objects and the UI's group model. Two lookups drive the reads:
 * FindGroupPolicyRelation returns a group's own relation, which carries its Inherited and Enabled
 * flags, and GetPatchManagementRelationForGroup returns the relation whose policy applies, whose
 * group can be an ancestor. The save path checks permissions first, then sets enabled state,
 * inheritance and the policy itself, and finally assigns the edited policies collection back to
 * the configuration service singleton. The GetModel and ConvertModel overloads come in matching
 * pairs for policies, vendors, applications and recipients, and list versions turn a null input
 * into an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SepCommon = LANDETRO.SEP.UI.Models;
using CSCommon = LANDETRO.SEP.Core.ConfigurationService.Base;
using CSPolicies = LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using SepGroupModels = LANDETRO.SEP.UI.Models.Group.Policies;
using System.Diagnostics;
using RConfigService = LANDETRO.SEP.UI.Gateway.Communication.RemoteConfiguration;
using UIHelper = LANDETRO.SEP.UI.Helpers;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using SepServiceModels = LANDETRO.SEP.UI.Models.Services;
using System.Xml.Serialization;
using RInstallMonitoringService = LANDETRO.SEP.UI.Gateway.Communication.RemotePostInstall;
using RLicensingInfo = LANDETRO.SEP.UI.Gateway.Communication.RemoteLicensingInfo;
using RDirManager = LANDETRO.SEP.UI.Gateway.Communication.RemoteDirectoryManagement;
using RControllerManager = LANDETRO.SEP.UI.Gateway.Communication.RemoteControllerManager;
using LANDETRO.SEP.UI.Helpers.Exceptions;

namespace LANDETRO.SEP.UI.Helpers
{
    public class PatchMgmtHelper
    {
        /// <summary>
        /// Category string passed to every Trace.WriteLine call in LogError and LogInfo, so this
        /// helper's output can be filtered by category.
        /// </summary>
        private const string CATEGORY = "PatchMgmtHelper";
        /// <summary>
        /// Returns the group's Inherited flag for the patch management service under the active
        /// tenant. The unclassified group is answered with false directly, without a call to the
        /// configuration service.
        /// </summary>
        public static bool PolicyInheritedForGrp(string grpGuid)
        {
            if (grpGuid == GroupsHelper.UnClassifiedGroupID)
            {
                return false;
            }
            CSPolicies.GroupPolicyRelation relation = RConfigService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).FindGroupPolicyRelation(AuthenticationHelper.ActiveTenant,
                                                                                                       grpGuid, CSCommon.Service.PatchManagement);

            return relation.Inherited;
        }

        /// <summary>
        /// Returns the group's own Enabled flag, but only after checking that a patch management
        /// policy actually stands behind it. A false result therefore means either disabled or
        /// unresolved, and the unresolved cases are the four logged ones below.
        /// </summary>
        public static bool IsPolicyEnabled(string grpGuid)
        {
            var CSPolicies = RConfigService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            CSPolicies.GroupPolicyRelation relation = CSPolicies.FindGroupPolicyRelation(grpGuid, CSCommon.Service.PatchManagement);

            // Both branches return the Enabled flag of the group's own relation, even when the
            // group inherits; the applying relation is used only to prove that a policy exists.
            if (relation.Inherited)
            {
                CSPolicies.GroupPolicyRelation parentRelation
                    = CSPolicies.GetPatchManagementRelationForGroup(grpGuid);

                if (parentRelation.Policies != null && parentRelation.Policies.Count > 0)
                {
                    // Inheriting path: the policy list is filtered by service type, and the first
                    // match is taken.
                    CSPolicies.Policy policy
                        = (from f in parentRelation.Policies
                           where f.ServiceType == CSCommon.Service.PatchManagement
                           select f).FirstOrDefault();

                    // The type test also fails when FirstOrDefault found nothing, so an empty
                    // match is logged as having no patch management policy.
                    if (policy is CSPolicies.PatchManagementPolicy)
                    {
                        return relation.Enabled;
                    }
                    else
                    {
                        LogError("Relation returned for Group inheriting from has no Patch Mgmt. policy");
                    }
                }
                else
                {
                    LogError("Relation returned for Group inheriting from has no policy");
                }
            }
            else
            {
                if (relation.Policies != null && relation.Policies.Count > 0)
                {
                    // Own-policy path: the last entry is taken without any service type filter,
                    // the same choice the save path makes, so a list whose last entry belongs to
                    // another service is logged and gives false.
                    CSPolicies.Policy csPolicy = relation.Policies.Last();

                    if (csPolicy is CSPolicies.PatchManagementPolicy)
                    {
                        return relation.Enabled;
                    }
                    else
                    {
                        LogError("Group called is marked as not inheriting policy but the relation does not have the Patch Mgmt. policy associated to it");
                    }
                }
                else
                {
                    LogError("Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
                }
            }

            // Reached only after one of the four error logs above.
            return false;
        }

        /// <summary>
        /// Builds the UI model for a group and returns its display name through the out parameter.
        /// Policy values come from the applying policy, chosen as in IsPolicyEnabled. The fields
        /// that belong to the relation are then overlaid: Enabled and InheritFromParent come from
        /// the group's own relation, and the InheritFromParent Guid and name identify the group
        /// whose policy is or would be inherited. Service, license and permission fields are filled
        /// in last.
        /// </summary>
        public static SepGroupModels.PatchMgmtModel GetPolicyModelSettingsForGrp(string grpGuid, out string groupName)
        {
            var CSPolicies = RConfigService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            CSCommon.Group csGroup = null;
            SepGroupModels.PatchMgmtModel model = null;
            CSPolicies.GroupPolicyRelation relation = CSPolicies.FindGroupPolicyRelation(grpGuid, CSCommon.Service.PatchManagement);
            // The name comes from the group's own relation before any branch is taken, so it is
            // set on every path that gets past the lookup.
            groupName = relation.Group.DisplayName;

            if (relation.Inherited)
            {
                CSPolicies.GroupPolicyRelation parentRelation
                    = CSPolicies.GetPatchManagementRelationForGroup(grpGuid);

                if (parentRelation.Policies != null && parentRelation.Policies.Count > 0)
                {
                    CSPolicies.Policy csPolicy
                        = (from f in parentRelation.Policies
                           where f.ServiceType == CSCommon.Service.PatchManagement
                           select f).FirstOrDefault();

                    var patchMgmtPolicy = csPolicy as CSPolicies.PatchManagementPolicy;

                    if (patchMgmtPolicy != null)
                    {
                        // GetModel hard-codes Enabled to true and InheritFromParent to false, so
                        // both values are overwritten here from the group's own relation.
                        model = GetModel(patchMgmtPolicy);
                        model.Enabled = relation.Enabled;
                        model.InheritFromParent = relation.Inherited;
                        // For an inheriting group, these fields name the group that owns the
                        // applying policy, which can sit further up than the direct parent.
                        model.InheritFromParentGuid = parentRelation.Group.Guid;
                        model.InheritFromParentName = parentRelation.Group.DisplayName;
                    }
                    else
                    {
                        LogError("Relation returned for Group inheriting from has no Patch Mgmt. policy");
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
                    var patchMgmtPolicy = relation.Policies.Last() as CSPolicies.PatchManagementPolicy;

                    if (patchMgmtPolicy != null)
                    {
                        model = GetModel(patchMgmtPolicy);
                        model.Enabled = relation.Enabled;
                        model.InheritFromParent = relation.Inherited;
                        csGroup = relation.Group;

                        // The root has no parent, so it names itself, reusing the Guid it was
                        // given and the groupName read above.
                        if (grpGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
                        {
                            model.InheritFromParentGuid = grpGuid;
                            model.InheritFromParentName = groupName;
                        }
                        else
                        {
                            // For a non-inheriting child group, this resolves the policy its
                            // parent would supply, so the model can show the source the group
                            // would take if it were switched to inheriting.
                            CSPolicies.GroupPolicyRelation parentRelation = CSPolicies.GetPatchManagementRelationForGroup(csGroup.ParentGuid);
                            model.InheritFromParentGuid = parentRelation.Group.Guid;
                            model.InheritFromParentName = parentRelation.Group.DisplayName;
                        }
                    }
                    else
                    {
                        LogError("Group called is marked as not inheriting policy but the relation does not have the Patch Mgmt. policy associated to it");
                        model = null;
                    }
                }
                else
                {
                    LogError("Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
                    model = null;
                }
            }

            // True when at least one group has the service enabled, not only this one.
            // ChildGroupGuids lists the groups returned for grpGuid as children.
            model.ServiceEnabled = GroupsHelper.GetGroupsWithServiceEnabled(ServiceTypeModel.PatchManagement).Count > 0;
            model.ChildGroupGuids = GroupsHelper.GetGroupChildrenGuids(null, null, grpGuid);

            // The license status is read through the same licensing call that GetServiceSettings
            // uses.
            model.ServiceLicenseStatus = ServicesHelper.ExtractServiceInfoFromLicense(LicensingHelper.GetLicensingInfo(false, LicensingHelper.ExecuteMethodForSvc.PatchManagement)).ServiceLicenseStatus;

            // All three permission flags are checked for the current user against this group.
            model.UserAllowedToModify = PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid);
            model.UserAllowedToDisable = PermissionsHelper.IsUserAllowedToDisablePolicies(grpGuid);

            model.UserAllowedToDefineExceptions = PermissionsHelper.IsUserAllowedToDefinePolicyExceptions(grpGuid);

            return model;
        }

        /// <summary>
        /// Creates an unsaved policy with a new random Guid and default settings. The schedule is
        /// weekly on Tuesday at 17:00. Install-if-missed, auto approvals, alerts and every notify
        /// flag are on; immediate scan on new definitions, auto reboot and the email digest are
        /// off. The save path uses it as the base when a group first gets its own policy.
        /// </summary>
        public static CSPolicies.PatchManagementPolicy GetDefaultPMPolicy()
        {
            CSPolicies.PatchManagementPolicy policy = new CSPolicies.PatchManagementPolicy();
            policy.Guid = Guid.NewGuid().ToString();
            // DayOfWeek and DaysOfWeek both hold Tuesday, so either schedule field reads the same
            // day. TimeSpan(17, 0, 0) is 17:00.
            policy.Schedule = new Schedule()
            {
                Occurrence = CSPolicies.ScanOccurrence.WeekDays,
                DayOfWeek = DayOfWeek.Tuesday,
                DaysOfWeek = new List<DayOfWeek>() { DayOfWeek.Tuesday },
                Time = new TimeSpan(17, 0, 0),
            };

            policy.ImmediateScanOnNewDefs = false;
            // The immediate scan time is kept at the same 17:00, even though immediate scanning is
            // off by default.
            policy.ImmediateScanTime = new TimeSpan(17, 0, 0);
            policy.ImmediateInstallIfMissed = true;
            policy.AutoReboot = false;

            policy.EnableAutoApprovals = true;
            policy.EnableAlerts = true;
            policy.SendAlertOnFailedPatchInstall = true;
            policy.ForwardAlertsToAllAdmins = true;


            // The digest stays off; UpdateNeccessaryFieldsFromModel and both model converters also
            // force SendEmailDigest to false. The frequency and notify flags are still filled in.
            policy.SendEmailDigest = false;
            policy.DigestFrequency = CSPolicies.DigestFrequency.Daily;
            policy.NotifySecurityUpdates = true;
            policy.NotifyNonSecurityUpdates = true;
            policy.NotifyServicePacks = true;
            policy.NotifyPatchSuccess = true;
            policy.NotifyPatchFailure = true;
            policy.NotifyNewPatches = true;
            policy.ForwardDigestToAllAdmins = true;
            return policy;
        }

        /// <summary>
        /// Applies the UI model to a group in a fixed order: optional trial registration,
        /// permission checks for the group and any cascaded child groups, enabled flags,
        /// inheritance, then adding or updating the policy. The edited collection is then assigned
        /// back to the singleton, and the license status is refreshed if the enabled state changed.
        /// Any exception is logged and rethrown unchanged.
        /// </summary>
        public static void SavePolicySettingsForGrp(string grpGuid, SepGroupModels.PatchMgmtModel updatedModel)
        {
            CSCommon.CSObjects.CSGroups csGroups = RConfigService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            CSCommon.CSObjects.CSPolicies CSPolicies = RConfigService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;
            CSCommon.Group parentGroup;
            CSPolicies.GroupPolicyRelation relation = null;
            CSCommon.Group currGroup = null;

            try
            {
                // Registration runs before the group lookup and the permission checks, so it
                // happens even when a later step throws.
                if (updatedModel.RegisterTrial)
                {
                    RLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).RegisterService(ServiceCode.PatchManagement);
                }

                // The group is matched by Guid, ignoring case.
                currGroup = csGroups.Groups.Where(g => g.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                // This is the applying relation, so parentGroup is an ancestor while the group
                // still inherits; the own-policy test further down depends on that.
                relation = CSPolicies.GetPatchManagementRelationForGroup(currGroup.Guid);
                parentGroup = relation.Group;

                // The last policy of that relation, as the reads take it, is the one updated when
                // the group keeps its own policy.
                CSPolicies.PatchManagementPolicy csPmPolicy
                    = relation.Policies.LastOrDefault() as CSPolicies.PatchManagementPolicy;

                // Set only when this group's enabled state changes; it triggers
                // UpdateDeviceLicenseStatus after the save.
                bool diskLicenseStatusModified = false;

                // The comparison uses the applying relation's Enabled flag. Any change requires
                // disable permission on this group.
                if (relation.Enabled != updatedModel.Enabled)
                {
                    if (!PermissionsHelper.IsUserAllowedToDisablePolicies(currGroup.Guid))
                    {
                        throw new UIInternalException("AccessDenied");
                    }
                    diskLicenseStatusModified = true;
                }

                // Child groups are gathered only when the model asks for the enabled state to
                // cascade. Otherwise the list is null, and both child loops are skipped.
                var childGroupGuids = updatedModel.ApplyGroupPolicyEnabledToChildren
                    ? GroupsHelper.GetGroupChildrenGuids(null, null, currGroup.Guid)
                    : null;

                if (childGroupGuids != null)
                {
                    // Every child is checked before anything is written, so one AccessDenied stops
                    // the save before EnablePolicies runs. Children whose state would not change,
                    // and children with no relation, need no permission.
                    childGroupGuids.ForEach(childGrpGuid =>
                    {
                        CSPolicies.GroupPolicyRelation childRelation = CSPolicies.FindGroupPolicyRelation(childGrpGuid, CSCommon.Service.PatchManagement);
                        if (childRelation != null && childRelation.Enabled != updatedModel.Enabled
                            && !PermissionsHelper.IsUserAllowedToDisablePolicies(childGrpGuid))
                        {
                            throw new UIInternalException("AccessDenied");
                        }
                    });
                }

                // The enabled state is set on the group first, then on each gathered child.
                CSPolicies.EnablePolicies(grpGuid, updatedModel.Enabled, CSCommon.Service.PatchManagement);

                if (childGroupGuids != null)
                {
                    childGroupGuids.ForEach(childGrpGuid => { CSPolicies.EnablePolicies(childGrpGuid, updatedModel.Enabled, CSCommon.Service.PatchManagement); });
                }

                // The root is always stored as non-inheriting, whatever the model says.
                if (grpGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
                {
                    CSPolicies.InheritPolicies(grpGuid, false, CSCommon.Service.PatchManagement);
                }
                else
                {
                    CSPolicies.InheritPolicies(grpGuid, updatedModel.InheritFromParent, CSCommon.Service.PatchManagement);
                }

                // When the model inherits, the group's stored policy is neither added nor changed;
                // only the inheritance flag set above changes.
                if (!updatedModel.InheritFromParent)
                {
                    CSPolicies.PatchManagementPolicy patchMgmtPolicy = null;
                    // When the applying policy belongs to another group, this group was inheriting
                    // until now. It gets a new default policy, overlaid with the model's values
                    // and added under its own Guid, as it is when the relation holds no patch
                    // management policy.
                    if (csPmPolicy == null || !parentGroup.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        LogInfo(string.Format("Adding policy for group {0} since no policy was specified for the group", grpGuid));
                        patchMgmtPolicy = GetDefaultPMPolicy();
                        patchMgmtPolicy = UpdateNeccessaryFieldsFromModel(patchMgmtPolicy, updatedModel);
                        CSPolicies.AddPolicy(patchMgmtPolicy, grpGuid, CSCommon.Service.PatchManagement);
                    }
                    else
                    {
                        LogInfo(string.Format("Updating policy for group {0}", grpGuid));
                        csPmPolicy = UpdateNeccessaryFieldsFromModel(csPmPolicy, updatedModel);
                        CSPolicies.UpdatePolicy(csPmPolicy, grpGuid);
                    }
                }

                // The edited policies collection is assigned back to the configuration service
                // singleton's CSPolicies property after all changes.
                RConfigService.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies = CSPolicies;
                // The license refresh depends only on this group's enabled state changing.
                if (diskLicenseStatusModified)
                {
                    LicensingHelper.UpdateDeviceLicenseStatus();
                }
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original exception and its stack trace for the caller.
                UIHelper.PatchMgmtHelper.LogError("Failed at SavePolicySettingsForGrp", ex);
                throw;
            }
        }
        

        /// <summary>
        /// Overwrites the schedule, scan, approval, alert and digest fields of the given policy in
        /// place and returns the same instance. Guid, Name and AutoScan are left alone, so an
        /// updated policy keeps its identity and a default policy keeps its newly generated Guid.
        /// </summary>
        private static CSPolicies.PatchManagementPolicy UpdateNeccessaryFieldsFromModel(CSPolicies.PatchManagementPolicy csPmPolicy, SepGroupModels.PatchMgmtModel updatedModel)
        {
            CSPolicies.PatchManagementPolicy csPm = csPmPolicy;
            // The schedule is replaced by a new object, so Date, which is not set here, goes back
            // to its default.
            csPm.Schedule = new Schedule()
            {
                Occurrence = ScheduleHelper.Convert(updatedModel.Occurrence),
                DaysOfWeek = ScheduleHelper.Convert(updatedModel.WeeklyDaysOfWeek),
                DayOfWeek = ScheduleHelper.Convert(updatedModel.MonthlyDayOfWeek),
                DayOfMonth = ScheduleHelper.Convert(updatedModel.DayOfMonth),
                Time = SepCommon.BaseReturnModel.GetTimeSpanFromString(updatedModel.Time)
            };

            csPm.ImmediateScanOnNewDefs = updatedModel.ImmediateScanOnNewDefs;
            csPm.ImmediateScanTime = SepCommon.BaseReturnModel.GetTimeSpanFromString(updatedModel.ImmediateScanTime);
            csPm.ImmediateInstallIfMissed = updatedModel.ImmediateInstallIfMissed;
            csPm.AutoReboot = updatedModel.AutoReboot;
            csPm.EnableAutoApprovals = updatedModel.EnableAutoApprovals;

            // A null or empty vendor list from the model leaves the stored vendor approvals as
            // they were; a non-empty one replaces them entirely.
            if (updatedModel.Vendors != null && updatedModel.Vendors.Count > 0)
            {
                var currentVendorApprovalList = ConvertModel(updatedModel.Vendors);
                // ConvertModel sets no Ids, so each incoming vendor, and each of its applications,
                // takes the Id of the stored entry with the same Guid, compared ignoring case.
                if (csPm.VendorApprovals != null && csPm.VendorApprovals.Count > 0)
                {
                    currentVendorApprovalList.ForEach(v =>
                    {
                        var vendorInCS = csPm.VendorApprovals.Find(csVendor => csVendor.Guid.Equals(v.Guid, StringComparison.InvariantCultureIgnoreCase));
                        v.Id = vendorInCS.Id;
                        v.Applications.ForEach(a =>
                        {
                            a.Id = vendorInCS.Applications.Find(csApp => csApp.Guid.Equals(a.Guid, StringComparison.InvariantCultureIgnoreCase)).Id;
                        });
                    });
                }
                csPm.VendorApprovals = currentVendorApprovalList;
            }
            else
            {
                csPm.VendorApprovals = csPmPolicy.VendorApprovals;
            }
            csPm.EnableAlerts = updatedModel.EnableAlerts;
            csPm.SendAlertOnFailedPatchInstall = updatedModel.SendAlertOnFailedPatchInstall;
            csPm.ForwardAlertsToAllAdmins = updatedModel.ForwardAlertsToAllAdmins;
            // The recipient lists are rebuilt from the model's address strings and replace the
            // stored lists.
            csPm.AlertRecipients = Convert(updatedModel.AlertEmailRecipients);

            csPm.SendEmailDigest = false;
            csPm.DigestFrequency = ScheduleHelper.Convert(updatedModel.DigestFrequency);
            csPm.NotifySecurityUpdates = updatedModel.NotifySecurityUpdates;
            csPm.NotifyNonSecurityUpdates = updatedModel.NotifyNonSecurityUpdates;
            csPm.NotifyServicePacks = updatedModel.NotifyServicePacks;
            csPm.NotifyPatchSuccess = updatedModel.NotifyPatchSuccess;
            csPm.NotifyPatchFailure = updatedModel.NotifyPatchFailure;
            csPm.NotifyNewPatches = updatedModel.NotifyNewPatches;
            csPm.ForwardDigestToAllAdmins = updatedModel.ForwardDigestToAllAdmins;
            csPm.DigestRecipients = Convert(updatedModel.DigestEmailRecipients);

            return csPm;
        }

        /// <summary>
        /// Writes "ERROR: msg", or with an exception "ERROR: msg - " followed by the exception's
        /// text, under CATEGORY.
        /// </summary>
        private static void LogError(string msg, Exception ex = null)
        {
            if (ex == null)
            {
                Trace.WriteLine(string.Format("ERROR: {0}", msg), CATEGORY);
            }
            else
            {
                Trace.WriteLine(string.Format("ERROR: {0} - {1}", msg, ex), CATEGORY);
            }
        }

        /// <summary>
        /// Info-level counterpart of LogError, written under the same category.
        /// </summary>
        private static void LogInfo(string msg)
        {
            Trace.WriteLine(string.Format("Info: {0}", msg), CATEGORY);
        }

        /// <summary>
        /// Copies Guid, Name and the three update actions. The Id is not set;
        /// UpdateNeccessaryFieldsFromModel fills it in from the stored entry.
        /// </summary>
        public static CSPolicies.Application ConvertModel(SepGroupModels.ApplicationModel model)
        {
            CSPolicies.Application csApp = new CSPolicies.Application();
            csApp.Guid = model.Guid;
            csApp.Name = model.Name;
            csApp.NonSecurityUpdatesAction = ScheduleHelper.Convert(model.NonSecurityUpdatesAction);
            csApp.SecurityUpdatesAction = ScheduleHelper.Convert(model.SecurityUpdatesAction);
            csApp.ServicePacksAction = ScheduleHelper.Convert(model.ServicePacksAction);

            return csApp;
        }

        /// <summary>
        /// Reverse of ConvertModel for one application, carrying the same five fields.
        /// </summary>
        public static SepGroupModels.ApplicationModel GetModel(CSPolicies.Application csObj)
        {
            SepGroupModels.ApplicationModel model = new SepGroupModels.ApplicationModel();
            model.Guid = csObj.Guid;
            model.Name = csObj.Name;
            model.NonSecurityUpdatesAction = ScheduleHelper.Convert(csObj.NonSecurityUpdatesAction);
            model.SecurityUpdatesAction = ScheduleHelper.Convert(csObj.SecurityUpdatesAction);
            model.ServicePacksAction = ScheduleHelper.Convert(csObj.ServicePacksAction);

            return model;
        }

        /// <summary>
        /// A null list gives an empty list, as in every list converter here, so callers can iterate
        /// the result without a null check.
        /// </summary>
        public static List<SepGroupModels.ApplicationModel> GetModel(List<CSPolicies.Application> csObj)
        {
            List<SepGroupModels.ApplicationModel> lst = new List<SepGroupModels.ApplicationModel>();
            if (csObj != null)
            {
                csObj.ForEach(cs => { lst.Add(GetModel(cs)); });
            }
            return lst;
        }

        public static List<CSPolicies.Application> ConvertModel(List<SepGroupModels.ApplicationModel> model)
        {
            List<CSPolicies.Application> lst = new List<CSPolicies.Application>();
            if (model != null)
            {
                model.ForEach(m => { lst.Add(ConvertModel(m)); });
            }
            return lst;
        }

        /// <summary>
        /// Applications are converted into Applz through the list overload, so a vendor with a null
        /// application list gets an empty one.
        /// </summary>
        public static SepGroupModels.VendorModel GetModel(CSPolicies.Vendor csObj)
        {
            return new SepGroupModels.VendorModel()
            {
                Guid = csObj.Guid,
                Name = csObj.Name,
                NonSecurityUpdatesAction = ScheduleHelper.Convert(csObj.NonSecurityUpdatesAction),
                SecurityUpdatesAction = ScheduleHelper.Convert(csObj.SecurityUpdatesAction),
                ServicePacksAction = ScheduleHelper.Convert(csObj.ServicePacksAction),
                Applz = GetModel(csObj.Applications)
            };
        }

        /// <summary>
        /// Converts a vendor back into the configuration service form, including its applications,
        /// with no Id set on the vendor or its applications.
        /// </summary>
        public static CSPolicies.Vendor ConvertModel(SepGroupModels.VendorModel model)
        {
            CSPolicies.Vendor csVen = new CSPolicies.Vendor();
            csVen.Guid = model.Guid;
            csVen.Name = model.Name;
            csVen.NonSecurityUpdatesAction = ScheduleHelper.Convert(model.NonSecurityUpdatesAction);
            csVen.SecurityUpdatesAction = ScheduleHelper.Convert(model.SecurityUpdatesAction);
            csVen.ServicePacksAction = ScheduleHelper.Convert(model.ServicePacksAction);
            csVen.Applications = ConvertModel(model.Applz);

            return csVen;
        }

        /// <summary>
        /// The index loop gives the same result as the ForEach used for applications: one model per
        /// vendor, in order.
        /// </summary>
        public static List<SepGroupModels.VendorModel> GetModel(List<CSPolicies.Vendor> csObj)
        {
            List<SepGroupModels.VendorModel> lst = new List<SepGroupModels.VendorModel>();
            if (csObj != null)
            {
                for (int i = 0; i < csObj.Count; i++)
                {
                    lst.Add(GetModel(csObj[i]));
                }

            }
            return lst;
        }

        /// <summary>
        /// Converts vendors in order; an incoming null list becomes empty.
        /// </summary>
        public static List<CSPolicies.Vendor> ConvertModel(List<SepGroupModels.VendorModel> model)
        {
            List<CSPolicies.Vendor> lst = new List<CSPolicies.Vendor>();
            if (model != null)
            {
                for (int i = 0; i < model.Count; i++)
                {
                    lst.Add(ConvertModel(model[i]));
                }
            }
            return lst;
        }

        /// <summary>
        /// Wraps each address string in a Recipient, keeping order; a null input gives an empty
        /// list.
        /// </summary>
        public static List<CSPolicies.Recipient> Convert(List<string> listEmails)
        {
            List<CSPolicies.Recipient> lstRec = new List<CSPolicies.Recipient>();
            if (listEmails != null)
            {
                for (int i = 0; i < listEmails.Count; i++)
                {
                    lstRec.Add(new CSPolicies.Recipient(listEmails[i]));
                }

            }
            return lstRec;
        }

        /// <summary>
        /// Maps a stored policy to a fresh UI model. Enabled, InheritFromParent, ServiceType and
        /// SendEmailDigest are fixed values, and the two relation flags are expected to be
        /// overwritten by callers. Recipients are read from AlertEmailRecipients and
        /// DigestEmailRecipients, while the write paths set AlertRecipients and DigestRecipients.
        /// </summary>
        public static SepGroupModels.PatchMgmtModel GetModel(CSPolicies.PatchManagementPolicy csPolicy)
        {
            return new SepGroupModels.PatchMgmtModel()
            {
                Enabled = true,
                InheritFromParent = false,
                Name = csPolicy.Name,
                ServiceType = "Patch Management",
                AlertEmailRecipients = csPolicy.AlertEmailRecipients,
                AutoReboot = csPolicy.AutoReboot,
                AutoScan = csPolicy.AutoScan,
                Date = csPolicy.Schedule.Date,
                DayOfMonth = ScheduleHelper.Convert(csPolicy.Schedule.DayOfMonth),
                MonthlyDayOfWeek = ScheduleHelper.Convert(csPolicy.Schedule.DayOfWeek),
                WeeklyDaysOfWeek = ScheduleHelper.Convert(csPolicy.Schedule.DaysOfWeek),
                EnableAutoApprovals = csPolicy.EnableAutoApprovals,
                EnableAlerts = csPolicy.EnableAlerts,
                DigestEmailRecipients = csPolicy.DigestEmailRecipients,
                DigestFrequency = ScheduleHelper.Convert(csPolicy.DigestFrequency),
                ForwardAlertsToAllAdmins = csPolicy.ForwardAlertsToAllAdmins,
                ForwardDigestToAllAdmins = csPolicy.ForwardDigestToAllAdmins,
                Guid = csPolicy.Guid,
                ImmediateInstallIfMissed = csPolicy.ImmediateInstallIfMissed,
                ImmediateScanTime = SepCommon.BaseReturnModel.GetStringFromTimeSpan(csPolicy.ImmediateScanTime),
                ImmediateScanOnNewDefs = csPolicy.ImmediateScanOnNewDefs,
                NotifyNewPatches = csPolicy.NotifyNewPatches,
                NotifyNonSecurityUpdates = csPolicy.NotifyNonSecurityUpdates,
                NotifyPatchFailure = csPolicy.NotifyPatchFailure,
                NotifyPatchSuccess = csPolicy.NotifyPatchSuccess,
                NotifySecurityUpdates = csPolicy.NotifySecurityUpdates,
                NotifyServicePacks = csPolicy.NotifyServicePacks,
                Occurrence = ScheduleHelper.Convert(csPolicy.Schedule.Occurrence),
                SendAlertOnFailedPatchInstall = csPolicy.SendAlertOnFailedPatchInstall,
                SendEmailDigest = false,
                Time = SepCommon.BaseReturnModel.GetStringFromTimeSpan(csPolicy.Schedule.Time),
                Vendors = GetModel(csPolicy.VendorApprovals)
            };
        }

        /// <summary>
        /// Builds a new policy from the model, including its Guid and Name, whereas
        /// UpdateNeccessaryFieldsFromModel edits an existing one. Vendor and application Ids are
        /// left unset, and SendEmailDigest is always false.
        /// </summary>
        public static CSPolicies.PatchManagementPolicy ConvertModel(SepGroupModels.PatchMgmtModel model)
        {
            return new CSPolicies.PatchManagementPolicy()
            {
                AlertRecipients = Convert(model.AlertEmailRecipients),
                AutoReboot = model.AutoReboot,
                AutoScan = model.AutoScan,
                Schedule = new Schedule { Date = model.Date, DayOfMonth = ScheduleHelper.Convert(model.DayOfMonth), DayOfWeek = ScheduleHelper.Convert(model.MonthlyDayOfWeek), DaysOfWeek = ScheduleHelper.Convert(model.WeeklyDaysOfWeek), Occurrence = ScheduleHelper.Convert(model.Occurrence), Time = SepCommon.BaseReturnModel.GetTimeSpanFromString(model.Time) },
                EnableAutoApprovals = model.EnableAutoApprovals,
                EnableAlerts = model.EnableAlerts,
                DigestRecipients = Convert(model.DigestEmailRecipients),
                DigestFrequency = ScheduleHelper.Convert(model.DigestFrequency),
                ForwardAlertsToAllAdmins = model.ForwardAlertsToAllAdmins,
                ForwardDigestToAllAdmins = model.ForwardDigestToAllAdmins,
                Guid = model.Guid,
                ImmediateInstallIfMissed = model.ImmediateInstallIfMissed,
                ImmediateScanTime = SepCommon.BaseReturnModel.GetTimeSpanFromString(model.ImmediateScanTime),
                ImmediateScanOnNewDefs = model.ImmediateScanOnNewDefs,
                Name = model.Name,
                NotifyNewPatches = model.NotifyNewPatches,
                NotifyNonSecurityUpdates = model.NotifyNonSecurityUpdates,
                NotifyPatchFailure = model.NotifyPatchFailure,
                NotifyPatchSuccess = model.NotifyPatchSuccess,
                NotifySecurityUpdates = model.NotifySecurityUpdates,
                NotifyServicePacks = model.NotifyServicePacks,
                SendAlertOnFailedPatchInstall = model.SendAlertOnFailedPatchInstall,
                SendEmailDigest = false,
                VendorApprovals = ConvertModel(model.Vendors)
            };
        }

        /// <summary>
        /// Returns the patch management service status derived from the licensing information.
        /// </summary>
        public static SepServiceModels.ServiceStatusModel GetServiceSettings()
        {
            return ServicesHelper.ExtractServiceInfoFromLicense(LicensingHelper.GetLicensingInfo(false, LicensingHelper.ExecuteMethodForSvc.PatchManagement));
        }

        /// <summary>
        /// Passes the service status model unchanged to ServicesHelper.SaveServiceInfo.
        /// </summary>
        public static void SaveServiceSettings(SepServiceModels.ServiceStatusModel svcStatusModel)
        {
            ServicesHelper.SaveServiceInfo(svcStatusModel);
        }



    }
}
