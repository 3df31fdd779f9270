/*
 * Connects the EndPointControl policy data kept by the remote configuration service with the UI
 * models. Reads find a group's effective policy, which is either the last policy of the group's
 * own relation or the one on the relation it inherits from. That policy becomes an
 * ECPolicySettingsModel through the conversion methods near the end. SavePolicySettingsForGrp
 * works the other way: it sets the enabled and inheritance state, merges the model's rules into
 * the stored policy or a new default one, and assigns CSPolicies back to the configuration
 * singleton. Remote calls get their singletons through
 * AuthenticationHelper.AutoAuthUserWithCurrContextActTen() on each use, and results are not kept
 * between calls. The file also covers content template search, an upgrade-info cookie, service
 * settings and dashboard tile counts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.EndPointControl;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using LANDETRO.SEP.Core.Licensing.Base;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure;
using LANDETRO.SEP.UI.Models;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Home.EndPointControl;
using LANDETRO.SEP.UI.Models.Services;
using FileType = LANDETRO.SEP.UI.Models.Group.Policies.FileType;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// Helper class to access EndPointControl endpoints
    /// </summary>
    public class EndPointControlHelper : HelperBase
    {
        /// <summary>
        /// Category string passed with every Trace line that LogError and LogInfo write, so this
        /// helper's messages can be told apart from other trace output.
        /// </summary>
        private const string CATEGORY = "EndPointControlHelper";

        #region Logging Methods

        /// <summary>
        /// Writes an error trace line. When an exception is given, its ToString text (type, message
        /// and stack trace) is appended after a dash. Otherwise only the message is written.
        /// </summary>
        private static void LogError(string msg, Exception ex = null)
        {
            Trace.WriteLine(
                ex == null
                    ? $"ERROR: {msg}"
                    : $"ERROR: {msg} - {ex}", CATEGORY);
        }

        /// <summary>
        /// Writes an informational trace line under the same category. GetPolicyModelSettingsForGrp
        /// uses it to mark entry, exit and which branch it took.
        /// </summary>
        private static void LogInfo(string msg)
        {
            Trace.WriteLine($"Info: {msg}", CATEGORY);
        }

        #endregion

        #region Cookie Info
        /// <summary>
        /// Name of the cookie that PersistEndPointControlDatabaseSetupInfo reads from the request
        /// and writes back to the response.
        /// </summary>
        public const string UpgradeInfoCookie = "upgrade-info";
        #endregion

        /// <summary>
        /// Parses a hardwareId into vendorId and productId values
        /// </summary>
        public static bool ParseHardwareId(string hardwareId, ref string vendorId, ref string productId)
        {
            // Receives the parser's third output, which is not passed out of this method. Callers
            // get only the vendor and product values through the ref arguments.
            string unnecessary = "";
            var hardwareParser = new HardwareIdParser();
            // The parser's boolean result is returned unchanged, so callers need to check it
            // before relying on vendorId and productId.
            return hardwareParser.ParseDeviceIdentificationString(hardwareId,
                ref vendorId, ref productId, ref unnecessary);
        }

        /// <summary>
        /// Checks if the EndPointControl 'Enable this policy' checkbox needs to be checked or not for a group
        /// </summary>
        /// <returns>TRUE if the group policy is enabled</returns>
        public static bool IsPolicyEnabled(string grpGuid)
        {
            // Looked up fresh on each call. The relation found for the group says whether the
            // group inherits and whether it is enabled.
            var csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            var selGrpPolRel = csPolicies.FindGroupPolicyRelation(grpGuid, Service.EndPointControl);

            // A group with no EndPointControl relation is reported as disabled instead of raising
            // an error.
            if (selGrpPolRel == null)
            {
                LogError("GetPolicyModelSettingsForGrp: GroupPolicyRelation is NULL.");
                return false;
            }

            // For an inheriting group, the policy is checked on the relation that supplies it, but
            // the answer is still the group's own Enabled flag. A child can therefore be disabled
            // while the policy it inherits is on.
            if (selGrpPolRel.Inherited)
            {
                var immediateParentGrpPolRel = csPolicies.GetEndPointControlRelationForGroup(grpGuid);
                if (immediateParentGrpPolRel.Policies != null && immediateParentGrpPolRel.Policies.Count > 0)
                {
                    // In this branch the first policy whose ServiceType is EndPointControl is
                    // taken. The non-inherited branch below tests only the last policy of the
                    // list.
                    if (
                        immediateParentGrpPolRel.Policies.FirstOrDefault(
                            policy => policy.ServiceType == Service.EndPointControl) is
                        EndPointControlProtectionPolicy)
                    {
                        return selGrpPolRel.Enabled;
                    }
                    LogError("Relation returned for Group inheriting from has no EndPointControl Protection policy");
                }
                else
                {
                    LogError("Relation returned for Group inheriting from has no policy");
                }
            }
            else
            {
                // The group's own relation is used, and its last policy has to be an
                // EndPointControlProtectionPolicy. Otherwise the group counts as disabled.
                if (selGrpPolRel.Policies != null && selGrpPolRel.Policies.Count > 0)
                {
                    if (
                        selGrpPolRel.Policies.Last() is
                        EndPointControlProtectionPolicy)
                    {
                        return selGrpPolRel.Enabled;
                    }
                    LogError(
                        "Group called is marked as not inheriting policy but the relation does not have the EndPointControl Protection policy associated to it");
                }
                else
                {
                    LogError(
                        "Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
                }
            }

            // Reached whenever no protection policy was found in the chosen relation. Each such
            // case has already been logged above.
            return false;
        }

        /// <summary>
        /// Returns the EndPointControl Policies Model for a group
        /// </summary>
        public static ECPolicySettingsModel GetPolicyModelSettingsForGrp(string grpGuid, out string groupName)
        {
            LogInfo("GetPolicyModelSettingsForGrp >> grpGuid=" + grpGuid);
            // The relation found for the group decides which policy feeds the model: the one
            // supplied through inheritance, or the group's own.
            var csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            var selGrpPolRel = csPolicies.FindGroupPolicyRelation(grpGuid, Service.EndPointControl);

            // With no relation, a bare model is returned with Enabled false and a placeholder
            // group name. It skips the permission, license, child group and file type fields
            // filled at the end, so callers get those at their default values.
            if (selGrpPolRel == null)
            {
                var ecDefaultModel = new ECPolicySettingsModel();
                ecDefaultModel.Enabled = false;

                LogError("GetPolicyModelSettingsForGrp: GroupPolicyRelation is NULL.");
                groupName = "UnknownGroup_GroupPolicyRelationIsNULL";
                return ecDefaultModel;
            }

            // The global black and white lists come from the service settings. GetModel copies
            // them into every model it builds, whichever branch below is taken.
            var csServices = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSServices;

            // groupName is set before the branches, so even when the method later returns null the
            // caller still gets the group's display name.
            groupName = selGrpPolRel.Group.DisplayName;

            LogInfo("GetPolicyModelSettingsForGrp check if GrpPolRel is Inherited");

            ECPolicySettingsModel ecModel = null;
            if (selGrpPolRel.Inherited)
            {
                LogInfo("GetPolicyModelSettingsForGrp selGrpPolRel.Inherited");
                // GetEndPointControlRelationForGroup is called with the group's own guid, and its
                // result is treated as the relation the group inherits from. Its Group fills the
                // model's InheritFromParent guid and name.
                var immediateParentGrpPolRel = csPolicies.GetEndPointControlRelationForGroup(grpGuid);
                if (immediateParentGrpPolRel.Policies != null && immediateParentGrpPolRel.Policies.Count > 0)
                {
                    LogInfo("GetPolicyModelSettingsForGrp immediateParentGrpPolRel.Policies");
                    var ecPolicy =
                        immediateParentGrpPolRel.Policies.FirstOrDefault(
                            policy => policy.ServiceType == Service.EndPointControl) as
                        EndPointControlProtectionPolicy;
                    if (ecPolicy != null)
                    {
                        ecModel = GetModel(ecPolicy, csServices.EndPointControlSettings.GlobalBlacklistedDevices,
                            csServices.EndPointControlSettings.GlobalWhitelistedDevices);

                        ecModel.Enabled = selGrpPolRel.Enabled; // Enabled falg will be taken from the current group policy relation
                        ecModel.InheritFromParent = selGrpPolRel.Inherited;
                        // The guid and name identify the group whose policy is actually shown, so
                        // the UI can say where the inherited settings come from.
                        ecModel.InheritFromParentGuid = immediateParentGrpPolRel.Group.Guid;
                        ecModel.InheritFromParentName = immediateParentGrpPolRel.Group.DisplayName;
                    }
                    else
                    {
                        LogError("Relation returned for Group inheriting from has no EndPointControl Protection policy");
                    }
                }
                else
                {
                    LogError("Relation returned for Group inheriting from has no policy");
                }
            }
            else
            {
                LogInfo("GetPolicyModelSettingsForGrp NOT selGrpPolRel.Inherited");
                if (selGrpPolRel.Policies != null && selGrpPolRel.Policies.Count > 0)
                {
                    // The same rule as IsPolicyEnabled: the last policy in the group's own
                    // relation is the one displayed, and the one SavePolicySettingsForGrp later
                    // updates.
                    var ecPolicy = selGrpPolRel.Policies.Last() as EndPointControlProtectionPolicy;
                    if (ecPolicy != null)
                    {
                        ecModel = GetModel(ecPolicy, csServices.EndPointControlSettings.GlobalBlacklistedDevices,
                            csServices.EndPointControlSettings.GlobalWhitelistedDevices);
                        ecModel.Enabled = selGrpPolRel.Enabled; // Enabled falg will be taken from the current group policy relation
                        ecModel.InheritFromParent = selGrpPolRel.Inherited;

                        var selGrp = selGrpPolRel.Group;
                        // The root group has no parent, so its InheritFromParent fields point to
                        // itself. Any other group reports the group that owns the relation
                        // returned for its ParentGuid.
                        if (grpGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // For root
                            ecModel.InheritFromParentGuid = grpGuid;
                            ecModel.InheritFromParentName = groupName;
                        }
                        else
                        {
                            // For non root groups
                            var immediateParentGrpPolRel = csPolicies.GetEndPointControlRelationForGroup(selGrp.ParentGuid);
                            ecModel.InheritFromParentGuid = immediateParentGrpPolRel.Group.Guid;
                            ecModel.InheritFromParentName = immediateParentGrpPolRel.Group.DisplayName;
                        }
                    }
                    else
                    {
                        LogError(
                            "Group called is marked as not inheriting policy but the relation does not have the EndPointControl Protection policy associated to it");
                    }
                }
                else
                {
                    LogError(
                        "Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
                }
            }

            // Only a model built from a found policy gets these extra fields. When no protection
            // policy was found in either branch, the method returns null.
            if (ecModel != null)
            {
                LogInfo("GetPolicyModelSettingsForGrp ecModel != null");
                // ServiceEnabled is true when at least one group has the EndPointControl service
                // enabled, not necessarily this group.
                ecModel.ServiceEnabled = GroupsHelper.GetGroupsWithServiceEnabled(ServiceTypeModel.EndPointControl).Count > 0;
                // SavePolicySettingsForGrp walks this list when ApplyGroupPolicyEnabledToChildren
                // is set. The child groups reached by a save are therefore the ones captured when
                // the model was read.
                ecModel.ChildGroupGuids = GroupsHelper.GetGroupChildrenGuids(null, null, grpGuid);
                // The license status comes from a fresh licensing query for EndPointControl each
                // time the model is built.
                ecModel.ServiceLicenseStatus = ServicesHelper.ExtractServiceInfoFromLicense(
                    LicensingHelper.GetLicensingInfo(false, LicensingHelper.ExecuteMethodForSvc.EndPointControl))
                    .ServiceLicenseStatus;
                // Permission flags are worked out for this group so the UI can lock editing,
                // disabling or exception lists. SavePolicySettingsForGrp itself checks the disable
                // permission again when the Enabled state changes.
                ecModel.UserAllowedToModify = PermissionsHelper.IsUserAllowedToModifyPolicySettings(grpGuid);
                ecModel.UserAllowedToDisable = PermissionsHelper.IsUserAllowedToDisablePolicies(grpGuid);
                ecModel.UserAllowedToDefineExceptions = PermissionsHelper.IsUserAllowedToDefinePolicyExceptions(grpGuid);

                // Populate the list of all filetypes currently supported
                ecModel.AllFileTypes = AllFileTypesLoader.LoadAllFileTypes();
            }

            LogInfo("GetPolicyModelSettingsForGrp <<");
            return ecModel;
        }

        /// <summary>
        /// Builds the UI model from a stored policy. It copies the header fields, converts both
        /// global lists row by row, and converts each stored rule with ConvertPolicyRule in the
        /// policy's order. Enabled here is the policy's own flag, and both callers overwrite it
        /// with the relation's flag afterwards.
        /// </summary>
        private static ECPolicySettingsModel GetModel(EndPointControlProtectionPolicy ecPolicy,
    List<DeviceExceptionRow> globalBlacklistedDevices, List<DeviceExceptionRow> globalWhitelistedDevices)
        {
            var ecModel = new ECPolicySettingsModel()
            {
                Enabled = ecPolicy.Enabled,
                ServiceType = ecPolicy.ServiceType.ToString(),
                Name = ecPolicy.Name,
                Guid = ecPolicy.Guid,
                GlobalBlacklistedDevices = globalBlacklistedDevices.ConvertAll(ConvertDeviceException),
                GlobalWhitelistedDevices = globalWhitelistedDevices.ConvertAll(ConvertDeviceException)
            };
            // Rules are appended to the model's PolicyRules list rather than assigned, so that
            // list must already exist once the object initializer has run.
            ecPolicy.PolicyRules.ForEach(rule => ecModel.PolicyRules.Add(ConvertPolicyRule(rule)));
            return ecModel;
        }

        /// <summary>
        /// Saves a list of custom exceptions for the group
        /// </summary>
        public static void SavePolicyCustomExceptionListsForGroup(string groupGuid, List<DeviceExceptionModel> ecExceptionList, string policyRuleGuid, bool importBlacklist)
        {
            try
            {
                // Routine will retrieve a get policy which will apply for a group (Inherited policy or its own policy)
                // Updates the new exception list
                // Calls the Save method for the policy
                string groupName = "";
                // The whole model is read, one rule's list is replaced and the whole model is
                // saved. Every other setting goes back through SavePolicySettingsForGrp as it was
                // read, including InheritFromParent and the child group list.
                var selectedGroupPolicyModel = GetPolicyModelSettingsForGrp(groupGuid, out groupName);
                // Rule guids are matched ignoring case under the current culture. If no rule
                // matches, or the model is null, the next lines throw, and the catch logs the
                // exception and rethrows it.
                var selectedPolicyRule = selectedGroupPolicyModel.PolicyRules.Find(
                    r => r.Guid.Equals(policyRuleGuid, StringComparison.CurrentCultureIgnoreCase));
                // importBlacklist picks which custom list is replaced, and the other list is left
                // as read. The list passed in replaces the old one completely, so entries missing
                // from ecExceptionList are dropped.
                if (importBlacklist)
                {
                    selectedPolicyRule.CustomBlacklistedExceptions = ecExceptionList;
                }
                else
                {
                    selectedPolicyRule.CustomWhitelistedExceptions = ecExceptionList;
                }
                SavePolicySettingsForGrp(groupGuid, selectedGroupPolicyModel);
            }
            catch (Exception ex)
            {
                LogError("Failed at SavePolicyCustomExceptionListsForGroup", ex);
                // A bare throw keeps the original exception and its stack trace for the caller
                // after logging.
                throw;
            }
        }

        /// <summary>
        /// Updates an EndPointControl Policy settings for a group
        /// </summary>
        public static void SavePolicySettingsForGrp(string grpGuid, ECPolicySettingsModel updatedPolicyModel)
        {
            // Both collections come from the remote configuration. csPolicies is changed through
            // its methods and then assigned back to the singleton near the end.
            var csGroup = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            var csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            try
            {
                // Trial registration happens before the group lookup and before any permission
                // check. It therefore takes effect even if the rest of the save finds no group or
                // throws.
                if (updatedPolicyModel.RegisterTrial)
                {
                    var csLicensingInfo =
                        RemoteLicensingInfo.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
                    csLicensingInfo.RegisterService(ServiceCode.EndPointControl);
                }

                // Group guids are compared ignoring case. If none matches, the method ends without
                // changing policies and without writing a log line.
                var selGrp = csGroup.Groups.FirstOrDefault(g => g.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase));

                if (selGrp != null)
                {
                    // For an inheriting group, this relation may belong to the group it inherits
                    // from. Its Group is compared with grpGuid further down to tell the two cases
                    // apart.
                    var selGrpPolRel = csPolicies.GetEndPointControlRelationForGroup(selGrp.Guid);

                    var updatedSelGrp = selGrpPolRel.Group;
                    // The last policy of that relation, as the reads take it, is the one to update.
                    var selGrpECPolicy = selGrpPolRel.Policies.LastOrDefault() as EndPointControlProtectionPolicy;

                    // Check if the user modified the enabled settings
                    var licenseStatusUpdate = false;
                    // Only a change of the enabled state needs the disable permission. The check
                    // throws before any policy write. A change that passes also marks the device
                    // license status for a refresh after the save.
                    if (selGrpPolRel.Enabled != updatedPolicyModel.Enabled)
                    {
                        // Check if the user has permissions to modify the enabled settings for a SG/OG
                        if (!PermissionsHelper.IsUserAllowedToDisablePolicies(selGrp.Guid))
                        {
                            throw new Exceptions.UIInternalException("AccessDenied");
                        }

                        // Indicates if the status of the device management should be updated at the end of the save
                        licenseStatusUpdate = true;
                    }

                    // Without any conditions set the enabled state of the policy
                    csPolicies.EnablePolicies(grpGuid, updatedPolicyModel.Enabled, Service.EndPointControl);

                    // Child groups get the same enabled value, taken from the model's
                    // ChildGroupGuids list as it was filled when the model was read.
                    if (updatedPolicyModel.ApplyGroupPolicyEnabledToChildren)
                    {
                        updatedPolicyModel.ChildGroupGuids.ForEach(
                            childGrpGuid => csPolicies.EnablePolicies(childGrpGuid, updatedPolicyModel.Enabled, Service.EndPointControl));
                    }


                    // The root group is saved as not inheriting whatever the model asks. Every
                    // other group takes InheritFromParent from the model.
                    if (grpGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        csPolicies.InheritPolicies(grpGuid, false, Service.EndPointControl);
                    }
                    else
                    {
                        csPolicies.InheritPolicies(grpGuid, updatedPolicyModel.InheritFromParent, Service.EndPointControl);
                    }

                    // if policies will not be inherited then update the defined policy for the group
                    if (updatedPolicyModel.InheritFromParent == false)
                    {
                        // If the supplying relation belongs to another group, this group had been
                        // inheriting. Turning inheritance off then needs a new policy for this
                        // group, built from the defaults and overlaid with the model, as does a
                        // relation that holds no EndPointControl policy.
                        if (selGrpECPolicy == null || !updatedSelGrp.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The saved policy model does not have an eC Policy associated with this group
                            // so create one for the group
                            LogInfo(
                                $"Adding policy for group {grpGuid} since no policy was specified for the group");
                            // The new policy is built from defaults and then overlaid with the
                            // model. Model rules are added under their own guids, and the default
                            // rule stays only if some model rule carries its Guid.
                            var defaultECPol = GetDefaultECPolicy();
                            defaultECPol = UpdateNeccessaryFieldsFromModel(defaultECPol, updatedPolicyModel);
                            // Template paths are set on every saved policy, new or updated, from
                            // the ContentTemplates values current at save time.
                            SetContentTemplatePathsForPolicyRule(defaultECPol);
                            // The new policy is attached to this group under the EndPointControl
                            // service.
                            csPolicies.AddPolicy(defaultECPol, grpGuid, Service.EndPointControl);
                        }
                        else
                        {
                            LogInfo($"Updating policy for group {grpGuid}");
                            // The stored policy object is changed in place and then passed to
                            // UpdatePolicy for this group.
                            selGrpECPolicy = UpdateNeccessaryFieldsFromModel(selGrpECPolicy, updatedPolicyModel);
                            SetContentTemplatePathsForPolicyRule(selGrpECPolicy);
                            csPolicies.UpdatePolicy(selGrpECPolicy, grpGuid);
                        }
                    }

                    // Update the csPolicies
                    RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies =
                        csPolicies;

                    // The license status refresh runs only after the updated CSPolicies has been
                    // assigned back to the singleton, and only when the enabled state changed.
                    if (licenseStatusUpdate)
                    {
                        LicensingHelper.UpdateDeviceLicenseStatus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the AccessDenied exception, is logged and rethrown
                // unchanged.
                LogError("Failed at SavePolicySettingsForGrp", ex);
                throw;
            }
        }

        /// <summary>
        /// Stamps the policy with the dictionary and content template file locations held by
        /// ContentTemplates, both the program data ones and the UI ones. It is called right before
        /// each add or update.
        /// </summary>
        private static void SetContentTemplatePathsForPolicyRule(
            EndPointControlProtectionPolicy csEcPolicy)
        {
            csEcPolicy.PathToProgramDataDictionaries = ContentTemplates.PathToProgramDataDictionaries;
            csEcPolicy.PathToProgramDataContentTemplateXml = ContentTemplates.ProgramDataContentTemplatesFilename;
            csEcPolicy.PathToUIDictionaries = ContentTemplates.PathToUIDictionaries;
            csEcPolicy.PathToUIContentTemplateXml = ContentTemplates.UIContentTemplatesFilename;
        }

        /// <summary>
        /// Merges the model into the stored policy by rule Guid, compared ignoring case. Stored
        /// rules missing from the model are removed, model rules missing from the policy are added
        /// as new rule objects, and rules in both are overwritten field by field. Example: stored
        /// rules A and B with model rules B and C remove A, add C and rewrite B. The same policy
        /// object that came in is returned.
        /// </summary>
        private static EndPointControlProtectionPolicy UpdateNeccessaryFieldsFromModel
           (EndPointControlProtectionPolicy csEcPolicy, ECPolicySettingsModel updatedPolicyModel)
        {
            var ecPol = csEcPolicy;
            var updatedPol = updatedPolicyModel;

            // Update policies
            ecPol.Enabled = updatedPol.Enabled;

            // Delete Existing rules which are not supposed to persist
            var rulesToDel = ecPol.PolicyRules.Where(
                rule => updatedPol.PolicyRules.Any(
                    ur => ur.Guid.Equals(rule.Guid, StringComparison.InvariantCultureIgnoreCase))).ToList();

            // rulesToDel holds the stored rules the model still contains, which are the ones
            // updated at the end, and rulesToRemove is its complement. All three lists are built
            // with ToList before PolicyRules changes, so the removing and adding below do not
            // disturb them.
            var rulesToRemove = ecPol.PolicyRules.Where(
                rule => !updatedPol.PolicyRules.Any(ur => ur.Guid.Equals(rule.Guid, StringComparison.InvariantCultureIgnoreCase))).ToList();

            // A model rule whose Guid matches no stored rule counts as new.
            // UpdateEndPointPolicyRuleFromModel keeps its Guid if it parses and gives it a fresh
            // one otherwise.
            var rulesToAdd = updatedPol.PolicyRules.Where(
                rule => !ecPol.PolicyRules.Any(pr => pr.Guid.Equals(rule.Guid, StringComparison.InvariantCultureIgnoreCase))).ToList();

            foreach (var ruleToRemove in rulesToRemove)
            {
                ecPol.PolicyRules.Remove(ruleToRemove);
            }

            // Add the new rules
            foreach (var updRule in rulesToAdd)
            {
                // Each new rule starts from a new object, so any field the converter does not set
                // keeps whatever that object starts with.
                EndPointControlPolicyRule ecPolicyRule = new EndPointControlPolicyRule();
                UpdateEndPointPolicyRuleFromModel(ecPolicyRule, updRule);
                ecPol.PolicyRules.Add(ecPolicyRule);
            }

            // Update existing rule with the modified fields
            foreach (var updRule in rulesToDel)
            {
                // A match always exists here, because rulesToDel was built only from stored rules
                // whose Guid appears in the model.
                var uptModelRule =
                    updatedPol.PolicyRules.FirstOrDefault(
                        r => r.Guid.Equals(updRule.Guid, StringComparison.InvariantCultureIgnoreCase)) as ECPolicyRuleModel;
                UpdateEndPointPolicyRuleFromModel(updRule, uptModelRule);
            }

            return csEcPolicy;
        }

        /// <summary>
        /// Copies the fields of the UI rule onto the stored rule through the enum and list
        /// converters. An enum value outside the mapped cases throws ArgumentOutOfRangeException. A
        /// null list in the model makes its ConvertAll throw. Either way the rule is left partly
        /// written.
        /// </summary>
        private static EndPointControlPolicyRule UpdateEndPointPolicyRuleFromModel(
            EndPointControlPolicyRule ecPolicyRule, ECPolicyRuleModel updatedEcPolicyRuleModel)
        {
            var updatedEcRuleModel = updatedEcPolicyRuleModel;

            Guid tempGuid = Guid.NewGuid(); 
            // Only the TryParse result is used. A model Guid that does not parse is replaced by a
            // new one, and one that parses is kept as written, in its original casing and format.
            bool isValidGuid = Guid.TryParse(updatedEcRuleModel.Guid, out tempGuid);
            ecPolicyRule.Guid = isValidGuid ? updatedEcRuleModel.Guid : Guid.NewGuid().ToString();
            ecPolicyRule.RuleName = updatedEcRuleModel.RuleName;
            ecPolicyRule.RuleDescription = updatedEcRuleModel.RuleDescription;
            ecPolicyRule.RulePriority = updatedEcRuleModel.RulePriority;
            ecPolicyRule.IsDefaultRule = updatedEcRuleModel.IsDefaultRule;

            ecPolicyRule.FloppyDisksAccess = ConvertAccessLevel(updatedEcRuleModel.FloppyDisksAccess);
            ecPolicyRule.CDDVDsAccess = ConvertAccessLevel(updatedEcRuleModel.CdDvDsAccess);
            ecPolicyRule.StorageDevicesAccess = ConvertAccessLevel(updatedEcRuleModel.StorageDevicesAccess);
            ecPolicyRule.PrintersAccess = ConvertAccessLevel(updatedEcRuleModel.PrintersAccess);
            ecPolicyRule.PDADevicesAccess = ConvertAccessLevel(updatedEcRuleModel.PdaDevicesAccess);
            ecPolicyRule.NetworkAdaptersAccess = ConvertAccessLevel(updatedEcRuleModel.NetworkAdaptersAccess);
            ecPolicyRule.ModemsAccess = ConvertAccessLevel(updatedEcRuleModel.ModemsAccess);
            ecPolicyRule.ImagingDevicesAccess = ConvertAccessLevel(updatedEcRuleModel.ImagingDevicesAccess);
            ecPolicyRule.HumanInterfaceDevicesAccess = ConvertAccessLevel(updatedEcRuleModel.HumanInterfaceDevicesAccess);
            ecPolicyRule.OtherDevicesAccess = ConvertAccessLevel(updatedEcRuleModel.OtherDevicesAccess);
            ecPolicyRule.USBPortAccess = ConvertAccessLevel(updatedEcRuleModel.UsbPortAccess);
            ecPolicyRule.FirewirePortAccess = ConvertAccessLevel(updatedEcRuleModel.FirewirePortAccess);
            ecPolicyRule.PCMCIAPortAccess = ConvertAccessLevel(updatedEcRuleModel.PcmciaPortAccess);
            ecPolicyRule.BluetoothPortAccess = ConvertAccessLevel(updatedEcRuleModel.BluetoothPortAccess);
            ecPolicyRule.SerialAndParallelPortAccess = ConvertAccessLevel(updatedEcRuleModel.SerialAndParallelPortAccess);
            ecPolicyRule.InfraredPortAccess = ConvertAccessLevel(updatedEcRuleModel.InfraredPortAccess);
            ecPolicyRule.SecureDigitalPortAccess = ConvertAccessLevel(updatedEcRuleModel.SecureDigitalPortAccess);
            ecPolicyRule.InternalPortAccess = ConvertAccessLevel(updatedEcRuleModel.InternalPortAccess);
            ecPolicyRule.FileFilterRestrictionType = ConvertFileRestriction(updatedEcRuleModel.FileTypeRestriction);
            // Lists are rebuilt from the model and replace the stored ones rather than being
            // merged with them.
            ecPolicyRule.FileTypes = updatedEcRuleModel.FileTypes.ConvertAll(ConvertFileType);

            ecPolicyRule.EnableContentAwareness = updatedEcRuleModel.EnableContentAwareness;
            ecPolicyRule.SearchArchives = updatedEcRuleModel.SearchArchives;
            ecPolicyRule.ContentTemplates =
                updatedEcRuleModel.ContentTemplates.ConvertAll(ConvertContentTemplates);

            // A negative size from the UI is stored as its positive value, so -500 becomes 500.
            // The reverse conversion in ConvertPolicyRule copies the value unchanged.
            ecPolicyRule.MaxFileSize = Math.Abs(updatedEcRuleModel.MaxFileSize);
            ecPolicyRule.MaxArchiveNestingLevel = updatedEcRuleModel.MaxArchiveNestingLevel;
            ecPolicyRule.FileOptionsOperation = ConvertFileOperations(updatedEcRuleModel.FileOptionsOperation);

            ecPolicyRule.EnableBitLockerEncryptionSupport = updatedEcRuleModel.EnableBitLockerEncryptionSupport;
            ecPolicyRule.BitLockerFileRestrictionMode =
                ConvertBitLockerRestriction(updatedEcRuleModel.BitLockerFileRestrictionMode);
            ecPolicyRule.BitLockerFileRestrictionType =
                ConvertFileRestriction(updatedEcRuleModel.BitLockerFileRestrictionType);
            ecPolicyRule.BitLockerRestrictedFileTypes =
                updatedEcRuleModel.BitLockerRestrictedFileTypes.ConvertAll(ConvertFileType);
            ecPolicyRule.BitLockerAccessType = ConvertBitLockerAccess(updatedEcRuleModel.BitLockerAccessType);
            ecPolicyRule.IsVolumeEncryptionEnabled = updatedEcRuleModel.IsVolumeEncryptionEnabled;
            ecPolicyRule.VolumeEncryptionOperation =
                ConvertVolEncOperation(updatedEcRuleModel.VolumeEncryptionOperation);
            ecPolicyRule.VolumeEncryptionRecoveryKey = updatedEcRuleModel.VolumeEncryptionRecoveryKey;
            ecPolicyRule.VolumeEncryptionTravelerOperation =
                ConvertVolEncOperation(updatedEcRuleModel.VolumeEncyptionTravelerOperation);
            ecPolicyRule.VolumeEncryptionAlgorithm =
                ConvertVolEncAlgorithm(updatedEcRuleModel.VolumeEncryptionAlgorithm);
            ecPolicyRule.VolumeEncryptionIsPasswordSecurityEnabled =
                updatedEcRuleModel.VolumeEncryptionIsPasswordSecurityEnabled;
            ecPolicyRule.VolumeEncryptionMinimumPasswordLength =
                updatedEcRuleModel.VolumeEncryptionMinimumPasswordLength;


            ecPolicyRule.BlacklistedExceptionsMode =
                ConvertExceptListMode(updatedEcRuleModel.BlacklistedExceptionsMode);
            ecPolicyRule.WhitelistedExceptionsMode =
                ConvertExceptListMode(updatedEcRuleModel.WhitelistedExceptionsMode);
            ecPolicyRule.CustomBlacklistedExceptions =
                updatedEcRuleModel.CustomBlacklistedExceptions.ConvertAll(ConvertExceptionModel);
            ecPolicyRule.CustomWhitelistedExceptions =
                updatedEcRuleModel.CustomWhitelistedExceptions.ConvertAll(ConvertExceptionModel);

            // Recipients list ConvertTo
            ecPolicyRule.EnableAlerts = updatedEcRuleModel.EnableAlerts;
            // The model's property is NotifyAllAdministrators while the stored rule uses
            // NotifyAllAdministrator. Both conversion directions map them onto each other.
            ecPolicyRule.NotifyAllAdministrator = updatedEcRuleModel.NotifyAllAdministrators;
            ecPolicyRule.NotifyWhenAccessEventsOccurs = updatedEcRuleModel.NotifyWhenAccessEventsOccurs;
            ecPolicyRule.NotifyWhenBlockedEventOccurs = updatedEcRuleModel.NotifyWhenBlockedEventOccurs;
            ecPolicyRule.NotifyWhenEncryptedDeviceIsMounted = updatedEcRuleModel.NotifyWhenEncryptedDeviceIsMounted;
            ecPolicyRule.NotifyWhenErrorOccurs = updatedEcRuleModel.NotifyWhenErrorOccurs;
            ecPolicyRule.NotifyWhenViolationEventsOccurs = updatedEcRuleModel.NotifyWhenViolationEventsOccurs;
            // Recipients are stored as Recipient objects whose Data holds each string from the
            // model, in the same order.
            ecPolicyRule.AlertRecipients = ConvertRecipients(updatedEcRuleModel.AlertRecipients);

            // Policy and power user lists are replaced completely. CheckAppliedPolicyToUser reads
            // PolicyUsers to decide which rule applies to a user.
            ecPolicyRule.PolicyUsers = updatedEcRuleModel.PolicyUsers.ConvertAll(ConvertUserModel);
            ecPolicyRule.PowerUsers = updatedEcRuleModel.PowerUsers.ConvertAll(ConvertUserModel);

            return ecPolicyRule;
        }

        #region Check Policies

        /// <summary>
        /// Checks if a policy is inherited for a group
        /// </summary>
        public static bool PolicyInheritedForGrp(string grpGuid)
        {
            LogInfo("PolicyInheritedForGrp for group " + grpGuid);
            // The unclassified group is skipped before any remote call and reported as not
            // inheriting. The != operator compares strings ordinally and is case-sensitive, unlike
            // the case-insensitive guid comparisons elsewhere in this helper.
            if (grpGuid != GroupsHelper.UnClassifiedGroupID) // Unclassified group does not have a policy relation
            {
                // This lookup goes through the configuration object with the active tenant rather
                // than through CSPolicies. A missing relation also gives false.
                var grpPolRel = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).FindGroupPolicyRelation(AuthenticationHelper.ActiveTenant, grpGuid, Service.EndPointControl);
                return grpPolRel != null && grpPolRel.Inherited;
            }

            return false;
        }


        /// <summary>
        /// Returns the name of the policy rule that applies to a user in a group
        /// </summary>
        public static string CheckAppliedPolicyToUser(string userName, string groupGuid)
        {
            // Uses the relation that supplies the group's EndPointControl policy, and its last
            // policy, as the settings reads do.
            var grpPolRel = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.GetEndPointControlRelationForGroup(groupGuid);
            var policyRuleName = string.Empty;
            if (grpPolRel != null && grpPolRel.Policies != null && grpPolRel.Policies.Count > 0)
            {
                var ecPolicy = grpPolRel.Policies.Last() as EndPointControlProtectionPolicy;
                if (ecPolicy != null)
                {
                    // Rules are walked in ascending RulePriority, lowest number first. OrderBy is
                    // stable, so rules of equal priority keep their stored order.
                    var policyRules = ecPolicy.PolicyRules?.OrderBy(p => p.RulePriority);
                    if ((policyRules != null) && policyRules.Any())
                    {
                        foreach (var rule in policyRules)
                        {
                            if ((rule.PolicyUsers != null) && (rule.PolicyUsers.Count > 0))
                            {
                                // The directory service decides membership from the rule's users
                                // and groups with their tenant names. The first rule in priority
                                // order that contains the user wins and ends the loop.
                                if (RemoteDirectoryManagement.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).DoesUserExistsInGroups(userName, rule.PolicyUsers.Select(p => new GroupUserModel { IsGroup = p.IsGroup, Name = p.UserName, TenantName = p.TenantName }).ToList(), AuthenticationHelper.ActiveTenant))
                                {
                                    policyRuleName = rule.RuleName;
                                    break;
                                }
                            }

                            // The default rule only records a fallback label and does not stop the
                            // loop, so a later matching rule still overrides it. Example: a
                            // default rule at priority 1 and a rule X at priority 2 that lists the
                            // user give "Default Rule" after the first pass, then "X".
                            if (rule.IsDefaultRule)
                            {
                                if (string.IsNullOrWhiteSpace(policyRuleName))
                                {
                                    // The literal label is returned, not the default rule's own
                                    // RuleName.
                                    policyRuleName = "Default Rule";
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogError(
                        "Group called is marked as not inheriting policy but the relation does not have the EndPointControl Protection policy associated to it");
                }
            }
            else
            {
                LogError(
                    "Group called is marked as not inheriting policy but the relation does not have a policy associated to it");
            }

            // An empty string means no protection policy was found, or no rule matched the user
            // and no default rule exists.
            return policyRuleName;
        }
        #endregion

        #region Content templates

        /// <summary>
        /// Gets a list of content templates that satisfy the search criteria
        /// </summary>
        public static List<AutoCompleteModel> GetContentTemplates(string searchTerm)
        {
            // Force a reload with current parameters from CS
            ContentTemplates.Load();

            // User with * wants to get all templates
            if (searchTerm == "*")
            {
                // A lone asterisk returns every template, each mapped to a label of its name and a
                // value of its Guid for the autocomplete list.
                return ContentTemplates.Templates.Select(tmp =>
                    new AutoCompleteModel() { label = tmp.Name, value = tmp.Guid }).ToList();
            }

            // Otherwise a template matches when its name contains the search term anywhere,
            // ignoring case. For example, "card" matches a template named "Credit Card". A null
            // term makes IndexOf throw ArgumentNullException.
            return ContentTemplates.Templates.Where(tmp =>
            tmp.Name.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase) >= 0).Select(tmp =>
    new AutoCompleteModel() { label = tmp.Name, value = tmp.Guid }).ToList();
        }
        #endregion

        #region Default Policies


        /// <summary>
        /// Creates a new policy with a new Guid and a single rule from GetDefaultECPolicyRule. The
        /// save path overlays a model on it when a group first gets its own policy.
        /// </summary>
        public static EndPointControlProtectionPolicy GetDefaultECPolicy()
        {
            var ecProtPolicy = new EndPointControlProtectionPolicy();
            ecProtPolicy.Guid = Guid.NewGuid().ToString();
            ecProtPolicy.PolicyRules.Add(GetDefaultECPolicyRule());
            return ecProtPolicy;
        }

        /// <summary>
        /// The default rule grants full access to every device class and port and sets the file
        /// filter to Allow. It turns off content awareness, BitLocker support, volume encryption
        /// and alerts, and uses custom exceptions for the blacklist and global exceptions for the
        /// whitelist. No Guid is assigned here.
        /// </summary>
        public static EndPointControlPolicyRule GetDefaultECPolicyRule()
        {
            return new EndPointControlPolicyRule
            {
                RuleName = "Default Rule",
                RuleDescription = "Default protection policy rule that applies to all users",
                RulePriority = 1,
                IsDefaultRule = true,
                FloppyDisksAccess = AccessLevel.Full,
                CDDVDsAccess = AccessLevel.Full,
                StorageDevicesAccess = AccessLevel.Full,
                PrintersAccess = AccessLevel.Full,
                PDADevicesAccess = AccessLevel.Full,
                NetworkAdaptersAccess = AccessLevel.Full,
                ModemsAccess = AccessLevel.Full,
                ImagingDevicesAccess = AccessLevel.Full,
                HumanInterfaceDevicesAccess = AccessLevel.Full,
                OtherDevicesAccess = AccessLevel.Full,
                USBPortAccess = AccessLevel.Full,
                FirewirePortAccess = AccessLevel.Full,
                PCMCIAPortAccess = AccessLevel.Full,
                BluetoothPortAccess = AccessLevel.Full,
                SerialAndParallelPortAccess = AccessLevel.Full,
                InfraredPortAccess = AccessLevel.Full,
                SecureDigitalPortAccess = AccessLevel.Full,
                InternalPortAccess = AccessLevel.Full,
                FileFilterRestrictionType = FileFilterRestrictionType.Allow,
                EnableContentAwareness = false,
                MaxFileSize = 104857600,
                MaxArchiveNestingLevel = 10,
                FileOptionsOperation = FileOptionsOperation.Ignore,
                EnableBitLockerEncryptionSupport = false,
                BitLockerFileRestrictionMode = BitLockerFileFilterRestrictionMode.GlobalFileFilter,
                BitLockerFileRestrictionType = FileFilterRestrictionType.Allow,
                IsVolumeEncryptionEnabled = false,
                VolumeEncryptionOperation = VolumeEncryptionOperation.AllInList,
                VolumeEncryptionRecoveryKey = string.Empty,
                VolumeEncryptionTravelerOperation = VolumeEncryptionOperation.AllInList,
                VolumeEncryptionAlgorithm = VolumeEncryptionAlgorithm.Aes256,
                VolumeEncryptionIsPasswordSecurityEnabled = true,
                VolumeEncryptionMinimumPasswordLength = 6,
                BlacklistedExceptionsMode = DeviceExceptionListMode.UseCustomExceptions,
                WhitelistedExceptionsMode = DeviceExceptionListMode.UseGlobalExceptions,
                EnableAlerts = false,
                NotifyAllAdministrator = true,
                NotifyWhenAccessEventsOccurs = true,
                NotifyWhenBlockedEventOccurs = true,
                NotifyWhenEncryptedDeviceIsMounted = true,
                NotifyWhenErrorOccurs = true,
                NotifyWhenViolationEventsOccurs = true,
                AlertRecipients = new List<Recipient>()
            };
        }

        /// <summary>
        /// Updates the policy cs with cs defaults if EPC is embedded
        /// </summary>
        public static bool UpdateTenantConfigurationIfEmbedded()
        {
            // Hands the work to the configuration object and returns its boolean result unchanged.
            // The variable holds the whole configuration, not only its policies.
            var csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen());
            return csPolicies.UpdateTenantConfigurationsIfEmbedded();
        }

        #endregion

        #region Database Setup Dialog        
        /// <summary>
        /// Keeps the upgrade-info cookie on the client. A missing cookie is created with the
        /// EPCDatabase value and a three-month expiry. An existing one whose Expires is now or
        /// earlier gets a new three-month expiry and is written back. An existing one with a later
        /// expiry is left alone and nothing is sent.
        /// </summary>
        public static void PersistEndPointControlDatabaseSetupInfo(HttpRequestBase request, HttpResponseBase response)
        {
            var cookie = request.Cookies[UpgradeInfoCookie];
            if (cookie != null)
            {
                if (cookie.Expires <= DateTime.Now)
                {
                    // Update cookie expiration//
                    cookie.Expires = DateTime.Now.AddMonths(3);
                    // Set is used because a cookie with this name arrived with the request. The
                    // values read from the request are sent back as they are.
                    response.Cookies.Set(cookie);
                    return;
                }                
            }
            else
            {
                //Create new cookie//
                cookie = new HttpCookie(UpgradeInfoCookie);
                cookie.Values.Add("EPCDatabase", "SetupSuccessfull");
                cookie.Expires = DateTime.Now.AddMonths(3);
                // Add puts the newly created cookie on the response. The early return above means
                // this point is reached only for a missing cookie.
                response.Cookies.Add(cookie);
            }
        }
        #endregion

        #region Conversion Methods

        /// <summary>
        /// Unmapped categories fall back to Other instead of throwing, unlike the other enum
        /// converters here.
        /// </summary>
        public static DeviceCategoryModel ConvertCategories(DeviceCategory category)
        {
            switch (category)
            {
                case DeviceCategory.CDDVD:
                    return DeviceCategoryModel.CDDVD;
                case DeviceCategory.FloppyDisks:
                    return DeviceCategoryModel.FloppyDisks;
                case DeviceCategory.Storage:
                    return DeviceCategoryModel.Storage;
                case DeviceCategory.Printers:
                    return DeviceCategoryModel.Printers;
                case DeviceCategory.PDADevices:
                    return DeviceCategoryModel.PDADevices;
                case DeviceCategory.NetworkAdapters:
                    return DeviceCategoryModel.NetworkAdapters;
                case DeviceCategory.Modems:
                    return DeviceCategoryModel.Modems;
                case DeviceCategory.ImagingDevices:
                    return DeviceCategoryModel.ImagingDevices;
                case DeviceCategory.HumanInterfaceDevices:
                    return DeviceCategoryModel.HumanInterfaceDevices;
                default:
                    return DeviceCategoryModel.Other;
            }
        }

        /// <summary>
        /// Same fallback in the other direction: any model value not listed becomes Other.
        /// </summary>
        public static DeviceCategory ConvertDvcCategories(DeviceCategoryModel category)
        {
            switch (category)
            {
                case DeviceCategoryModel.CDDVD:
                    return DeviceCategory.CDDVD;
                case DeviceCategoryModel.FloppyDisks:
                    return DeviceCategory.FloppyDisks;
                case DeviceCategoryModel.Storage:
                    return DeviceCategory.Storage;
                case DeviceCategoryModel.Printers:
                    return DeviceCategory.Printers;
                case DeviceCategoryModel.PDADevices:
                    return DeviceCategory.PDADevices;
                case DeviceCategoryModel.NetworkAdapters:
                    return DeviceCategory.NetworkAdapters;
                case DeviceCategoryModel.Modems:
                    return DeviceCategory.Modems;
                case DeviceCategoryModel.ImagingDevices:
                    return DeviceCategory.ImagingDevices;
                case DeviceCategoryModel.HumanInterfaceDevices:
                    return DeviceCategory.HumanInterfaceDevices;
                default:
                    return DeviceCategory.Other;
            }
        }

        /// <summary>
        /// Maps a stored exception row to the UI model field by field. The category goes through
        /// ConvertCategories, so unknown categories show as Other.
        /// </summary>
        public static DeviceExceptionModel ConvertDeviceException(DeviceExceptionRow row)
        {
            return new DeviceExceptionModel
            {
                ExceptionID = row.ExceptionID,
                HardwareID = row.HardwareID,
                VendorID = row.VendorID,
                ProductID = row.ProductID,
                Category = ConvertCategories(row.Category),
                Description = row.Description,
            };
        }

        /// <summary>
        /// The reverse of ConvertDeviceException. A round trip keeps each listed category, while
        /// Other and any unlisted value come back as Other.
        /// </summary>
        public static DeviceExceptionRow ConvertExceptionModel(DeviceExceptionModel model)
        {
            return new DeviceExceptionRow()
            {
                ExceptionID = model.ExceptionID,
                HardwareID = model.HardwareID,
                VendorID = model.VendorID,
                ProductID = model.ProductID,
                Category = ConvertDvcCategories(model.Category),
                Description = model.Description
            };
        }

        /// <summary>
        /// Builds the UI rule from the stored one. Every list property is converted with
        /// ConvertAll, so each must be non-null. MaxFileSize is copied without the Math.Abs applied
        /// on the way back.
        /// </summary>
        public static ECPolicyRuleModel ConvertPolicyRule(EndPointControlPolicyRule policyRule)
        {
            return new ECPolicyRuleModel()
            {
                Guid = policyRule.Guid,
                RuleName = policyRule.RuleName,
                RuleDescription = policyRule.RuleDescription,
                RulePriority = policyRule.RulePriority,
                IsDefaultRule = policyRule.IsDefaultRule,
                PolicyUsers = policyRule.PolicyUsers.ConvertAll(ConvertUserRow),
                PowerUsers = policyRule.PowerUsers.ConvertAll(ConvertUserRow),
                FloppyDisksAccess = ConvertAccessLevel(policyRule.FloppyDisksAccess),
                CdDvDsAccess = ConvertAccessLevel(policyRule.CDDVDsAccess),
                StorageDevicesAccess = ConvertAccessLevel(policyRule.StorageDevicesAccess),
                PrintersAccess = ConvertAccessLevel(policyRule.PrintersAccess),
                PdaDevicesAccess = ConvertAccessLevel(policyRule.PDADevicesAccess),
                NetworkAdaptersAccess = ConvertAccessLevel(policyRule.NetworkAdaptersAccess),
                ModemsAccess = ConvertAccessLevel(policyRule.ModemsAccess),
                HumanInterfaceDevicesAccess = ConvertAccessLevel(policyRule.HumanInterfaceDevicesAccess),
                ImagingDevicesAccess = ConvertAccessLevel(policyRule.ImagingDevicesAccess),
                OtherDevicesAccess = ConvertAccessLevel(policyRule.OtherDevicesAccess),
                UsbPortAccess = ConvertAccessLevel(policyRule.USBPortAccess),
                FirewirePortAccess = ConvertAccessLevel(policyRule.FirewirePortAccess),
                PcmciaPortAccess = ConvertAccessLevel(policyRule.PCMCIAPortAccess),
                BluetoothPortAccess = ConvertAccessLevel(policyRule.BluetoothPortAccess),
                SerialAndParallelPortAccess = ConvertAccessLevel(policyRule.SerialAndParallelPortAccess),
                InfraredPortAccess = ConvertAccessLevel(policyRule.InfraredPortAccess),
                SecureDigitalPortAccess = ConvertAccessLevel(policyRule.SecureDigitalPortAccess),
                InternalPortAccess = ConvertAccessLevel(policyRule.InternalPortAccess),
                FileTypeRestriction = ConvertFileRestriction(policyRule.FileFilterRestrictionType),
                FileTypes = policyRule.FileTypes.ConvertAll(ConvertFileType),
                EnableContentAwareness = policyRule.EnableContentAwareness,
                ContentTemplates =
                    policyRule.ContentTemplates.ConvertAll(ConvertContentTemplates),
                MaxFileSize = policyRule.MaxFileSize,
                SearchArchives = policyRule.SearchArchives,
                MaxArchiveNestingLevel = policyRule.MaxArchiveNestingLevel,
                FileOptionsOperation = ConvertFileOperations(policyRule.FileOptionsOperation),
                EnableBitLockerEncryptionSupport = policyRule.EnableBitLockerEncryptionSupport,
                BitLockerRestrictedFileTypes =
                    policyRule.BitLockerRestrictedFileTypes.ConvertAll(ConvertFileType),
                BitLockerFileRestrictionMode =
                    ConvertBitLockerRestriction(policyRule.BitLockerFileRestrictionMode),
                BitLockerFileRestrictionType =
                    ConvertFileRestriction(policyRule.BitLockerFileRestrictionType),
                BitLockerAccessType = ConvertBitLockerAccess(policyRule.BitLockerAccessType),
                IsVolumeEncryptionEnabled = policyRule.IsVolumeEncryptionEnabled,
                VolumeEncryptionOperation =
                    ConvertVolEncOperation(policyRule.VolumeEncryptionOperation),
                VolumeEncryptionRecoveryKey = policyRule.VolumeEncryptionRecoveryKey,
                VolumeEncyptionTravelerOperation =
                    ConvertVolEncOperation(policyRule.VolumeEncryptionTravelerOperation),
                VolumeEncryptionIsPasswordSecurityEnabled = policyRule.VolumeEncryptionIsPasswordSecurityEnabled,
                VolumeEncryptionMinimumPasswordLength = policyRule.VolumeEncryptionMinimumPasswordLength,
                VolumeEncryptionAlgorithm = ConvertVolEncAlgorithm(policyRule.VolumeEncryptionAlgorithm),
                BlacklistedExceptionsMode = ConvertExceptListMode(policyRule.BlacklistedExceptionsMode),
                WhitelistedExceptionsMode = ConvertExceptListMode(policyRule.WhitelistedExceptionsMode),
                CustomBlacklistedExceptions =
                    policyRule.CustomBlacklistedExceptions.ConvertAll(ConvertDeviceException),
                CustomWhitelistedExceptions =
                    policyRule.CustomWhitelistedExceptions.ConvertAll(ConvertDeviceException),
                EnableAlerts = policyRule.EnableAlerts,
                NotifyAllAdministrators = policyRule.NotifyAllAdministrator,
                NotifyWhenAccessEventsOccurs = policyRule.NotifyWhenAccessEventsOccurs,
                NotifyWhenBlockedEventOccurs = policyRule.NotifyWhenBlockedEventOccurs,
                NotifyWhenEncryptedDeviceIsMounted = policyRule.NotifyWhenEncryptedDeviceIsMounted,
                NotifyWhenErrorOccurs = policyRule.NotifyWhenErrorOccurs,
                NotifyWhenViolationEventsOccurs = policyRule.NotifyWhenViolationEventsOccurs,
                AlertRecipients = ConvertRecipients(policyRule.AlertRecipients)
            };
        }

        /// <summary>
        /// The enum converters here map by member name between the stored and UI enum types. They
        /// throw ArgumentOutOfRangeException for any value not listed, such as an integer cast to
        /// the enum that names no member.
        /// </summary>
        private static ExceptionListMode ConvertExceptListMode(DeviceExceptionListMode exceptionMode)
        {
            switch (exceptionMode)
            {
                case DeviceExceptionListMode.UseNoExceptions:
                    return ExceptionListMode.UseNoExceptions;
                case DeviceExceptionListMode.UseCustomExceptions:
                    return ExceptionListMode.UseCustomExceptions;
                case DeviceExceptionListMode.UseGlobalExceptions:
                    return ExceptionListMode.UseGlobalExceptions;
                case DeviceExceptionListMode.UseGlobalAndCustomExceptions:
                    return ExceptionListMode.UseGlobalAndCustomExceptions;

                default:
                    throw new ArgumentOutOfRangeException("exceptionMode", exceptionMode,
                        "DeviceExceptionListMode is not one of the enum values.");
            }
        }

        /// <summary>
        /// The reverse of the method above, over the same four exception list modes.
        /// </summary>
        private static DeviceExceptionListMode ConvertExceptListMode(ExceptionListMode exceptionMode)
        {
            switch (exceptionMode)
            {
                case ExceptionListMode.UseNoExceptions:
                    return DeviceExceptionListMode.UseNoExceptions;
                case ExceptionListMode.UseCustomExceptions:
                    return DeviceExceptionListMode.UseCustomExceptions;
                case ExceptionListMode.UseGlobalExceptions:
                    return DeviceExceptionListMode.UseGlobalExceptions;
                case ExceptionListMode.UseGlobalAndCustomExceptions:
                    return DeviceExceptionListMode.UseGlobalAndCustomExceptions;

                default:
                    throw new ArgumentOutOfRangeException("exceptionMode", exceptionMode,
                        "The value given for ExceptionListMode is not one of the enum values.");
            }
        }

        /// <summary>
        /// Only AES-128 and AES-256 are mapped, in both directions. Any other value throws.
        /// </summary>
        private static VolumeEncryptionAlgorithmModel ConvertVolEncAlgorithm(VolumeEncryptionAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case VolumeEncryptionAlgorithm.Aes128:
                    return VolumeEncryptionAlgorithmModel.Aes128;
                case VolumeEncryptionAlgorithm.Aes256:
                    return VolumeEncryptionAlgorithmModel.Aes256;
                default:
                    throw new ArgumentOutOfRangeException("algorithm", algorithm,
                        "The VolumeEncryptionAlgorithm value is not one of the enum values.");
            }
        }

        private static VolumeEncryptionAlgorithm ConvertVolEncAlgorithm(VolumeEncryptionAlgorithmModel algorithm)
        {
            switch (algorithm)
            {
                case VolumeEncryptionAlgorithmModel.Aes128:
                    return VolumeEncryptionAlgorithm.Aes128;
                case VolumeEncryptionAlgorithmModel.Aes256:
                    return VolumeEncryptionAlgorithm.Aes256;
                default:
                    throw new ArgumentOutOfRangeException("algorithm", algorithm,
                        "The VolumeEncryptionAlgorithmModel value is not one of the enum values.");
            }
        }

        /// <summary>
        /// The two volume encryption operations, AllInList and AllNotInList, map one to one, and
        /// the same converter serves both the regular and the traveler operation.
        /// </summary>
        private static VolumeEncryptionOperationModel ConvertVolEncOperation(
            VolumeEncryptionOperation operation)
        {
            switch (operation)
            {
                case VolumeEncryptionOperation.AllInList:
                    return VolumeEncryptionOperationModel.AllInList;
                case VolumeEncryptionOperation.AllNotInList:
                    return VolumeEncryptionOperationModel.AllNotInList;
                default:
                    throw new ArgumentOutOfRangeException("operation", operation,
                        "VolumeEncryptionOperation value is not one of the enum values.");
            }
        }

        private static VolumeEncryptionOperation ConvertVolEncOperation(
            VolumeEncryptionOperationModel operation)
        {
            switch (operation)
            {
                case VolumeEncryptionOperationModel.AllInList:
                    return VolumeEncryptionOperation.AllInList;
                case VolumeEncryptionOperationModel.AllNotInList:
                    return VolumeEncryptionOperation.AllNotInList;
                default:
                    throw new ArgumentOutOfRangeException("operation", operation,
                        "VolumeEncryptionOperationModel value is not one of the enum values.");
            }
        }

        /// <summary>
        /// The BitLocker file filter choice is either the global filter or a custom one. Nothing
        /// else maps.
        /// </summary>
        private static BitLockerFileRestrictionModeModel ConvertBitLockerRestriction(BitLockerFileFilterRestrictionMode restriction)
        {
            switch (restriction)
            {
                case BitLockerFileFilterRestrictionMode.GlobalFileFilter:
                    return BitLockerFileRestrictionModeModel.GlobalFileFilter;

                case BitLockerFileFilterRestrictionMode.CustomFileFilter:
                    return BitLockerFileRestrictionModeModel.CustomFileFilter;
                default:
                    throw new ArgumentOutOfRangeException("restriction", restriction,
                        "The BitLockerFileFilterRestrictionMode is not one of the enum values");
            }
        }

        private static BitLockerFileFilterRestrictionMode ConvertBitLockerRestriction(BitLockerFileRestrictionModeModel restriction)
        {
            switch (restriction)
            {
                case BitLockerFileRestrictionModeModel.GlobalFileFilter:
                    return BitLockerFileFilterRestrictionMode.GlobalFileFilter;
                case BitLockerFileRestrictionModeModel.CustomFileFilter:
                    return BitLockerFileFilterRestrictionMode.CustomFileFilter;
                default:
                    throw new ArgumentOutOfRangeException("restriction", restriction,
                        "The BitLockerFileRestrictionModeModel is not one of the enum values");
            }
        }

        /// <summary>
        /// File option operations map Ignore and Block only.
        /// </summary>
        private static FileOptionsOperationModel ConvertFileOperations(FileOptionsOperation operation)
        {
            switch (operation)
            {
                case FileOptionsOperation.Ignore:
                    return FileOptionsOperationModel.Ignore;
                case FileOptionsOperation.Block:
                    return FileOptionsOperationModel.Block;
                default:
                    throw new ArgumentOutOfRangeException("operation", operation,
                        "FileOptionsOperation value is not one of the enum values");
            }
        }

        private static FileOptionsOperation ConvertFileOperations(FileOptionsOperationModel operation)
        {
            switch (operation)
            {
                case FileOptionsOperationModel.Ignore:
                    return FileOptionsOperation.Ignore;
                case FileOptionsOperationModel.Block:
                    return FileOptionsOperation.Block;
                default:
                    throw new ArgumentOutOfRangeException("operation", operation,
                        "FileOptionsOperationModel valueis not one of the enum values");
            }
        }

        /// <summary>
        /// Copies name, description and value. Only the type goes through a converter, which throws
        /// for an unmapped TemplateType.
        /// </summary>
        private static ContentTemplateModel ConvertContentTemplates(ContentTemplate template)
        {
            return new ContentTemplateModel()
            {
                Name = template.Name,
                Description = template.Description,
                Type = ConvertTemplateType(template.Type),
                Value = template.Value
            };
        }

        private static ContentTemplate ConvertContentTemplates(ContentTemplateModel template)
        {
            return new ContentTemplate()
            {
                Name = template.Name,
                Description = template.Description,
                Type = ConvertTemplateType(template.Type),
                Value = template.Value
            };
        }

        private static TemplateTypeModel ConvertTemplateType(TemplateType type)
        {
            switch (type)
            {
                case TemplateType.Builtin:
                    return TemplateTypeModel.Builtin;
                case TemplateType.Custom:
                    return TemplateTypeModel.Custom;
                default:
                    throw new ArgumentOutOfRangeException("type", type,
                        "The TemplateType value is not one of the enum values.");
            }
        }

        private static TemplateType ConvertTemplateType(TemplateTypeModel type)
        {
            switch (type)
            {
                case TemplateTypeModel.Builtin:
                    return TemplateType.Builtin;
                case TemplateTypeModel.Custom:
                    return TemplateType.Custom;
                default:
                    throw new ArgumentOutOfRangeException("type", type,
                        "The TemplateTypeModel value is not one of the enum values.");
            }
        }

        /// <summary>
        /// The UI FileType alias and the configuration FileType share Extension and Description,
        /// which are the only fields copied in either direction.
        /// </summary>
        private static FileType ConvertFileType(Core.ConfigurationService.Base.Policies.FileType type)
        {
            return new FileType()
            {
                Extension = type.Extension,
                Description = type.Description
            };
        }

        private static Core.ConfigurationService.Base.Policies.FileType ConvertFileType(FileType type)
        {
            return new Core.ConfigurationService.Base.Policies.FileType()
            {
                Extension = type.Extension,
                Description = type.Description
            };
        }

        /// <summary>
        /// The user converters copy SID, UserName, Name, UserDescription and IsGroup, and nothing
        /// else, in both directions.
        /// </summary>
        private static UserModel ConvertUserRow(UserRow user)
        {
            return new UserModel()
            {
                SID = user.SID,
                UserName = user.UserName,
                Name = user.Name,
                UserDescription = user.UserDescription,
                IsGroup = user.IsGroup
            };
        }

        private static UserRow ConvertUserModel(UserModel user)
        {
            return new UserRow
            {
                SID = user.SID,
                UserName = user.UserName,
                Name = user.Name,
                UserDescription = user.UserDescription,
                IsGroup = user.IsGroup
            };
        }

        private static FileFilterRestrictionModel ConvertFileRestriction(
            FileFilterRestrictionType fileFilterRestrictionType)
        {
            switch (fileFilterRestrictionType)
            {
                case FileFilterRestrictionType.Allow:
                    return FileFilterRestrictionModel.Allow;
                case FileFilterRestrictionType.Block:
                    return FileFilterRestrictionModel.Block;
                default:
                    throw new ArgumentOutOfRangeException("fileFilterRestrictionType", fileFilterRestrictionType,
                        "The FileFilterRestrictionType value is not one of the enum values");
            }
        }

        private static FileFilterRestrictionType ConvertFileRestriction(
            FileFilterRestrictionModel fileFilterRestriction)
        {
            switch (fileFilterRestriction)
            {
                case FileFilterRestrictionModel.Allow:
                    return FileFilterRestrictionType.Allow;
                case FileFilterRestrictionModel.Block:
                    return FileFilterRestrictionType.Block;
                default:
                    throw new ArgumentOutOfRangeException("fileFilterRestriction", fileFilterRestriction,
                        "The FileFilterRestrictionModel value is not one of the enum values");
            }
        }

        /// <summary>
        /// The four device access levels Ignore, Read, Write and Full map one to one.
        /// </summary>
        private static AccessLevelModel ConvertAccessLevel(AccessLevel accessLevel)
        {
            switch (accessLevel)
            {
                case AccessLevel.Ignore:
                    return AccessLevelModel.Ignore;
                case AccessLevel.Read:
                    return AccessLevelModel.Read;
                case AccessLevel.Write:
                    return AccessLevelModel.Write;
                case AccessLevel.Full:
                    return AccessLevelModel.Full;
                default:
                    throw new ArgumentOutOfRangeException("accessLevel", accessLevel,
                        "The AccessLevel value is not one of the enum values.");
            }
        }

        private static AccessLevel ConvertAccessLevel(AccessLevelModel accessLevel)
        {
            switch (accessLevel)
            {
                case AccessLevelModel.Ignore:
                    return AccessLevel.Ignore;
                case AccessLevelModel.Read:
                    return AccessLevel.Read;
                case AccessLevelModel.Write:
                    return AccessLevel.Write;
                case AccessLevelModel.Full:
                    return AccessLevel.Full;
                default:
                    throw new ArgumentOutOfRangeException("accessLevel", accessLevel,
                        "The AccessLevelModel value is not one of the enum values.");
            }
        }

        /// <summary>
        /// BitLocker access uses its own three levels, NoAccess, Read and Full, separate from
        /// AccessLevel.
        /// </summary>
        private static BitLockerAccessLevelModel ConvertBitLockerAccess(BitLockerAccessLevel accessLevel)
        {
            switch (accessLevel)
            {
                case BitLockerAccessLevel.NoAccess:
                    return BitLockerAccessLevelModel.NoAccess;
                case BitLockerAccessLevel.Read:
                    return BitLockerAccessLevelModel.Read;
                case BitLockerAccessLevel.Full:
                    return BitLockerAccessLevelModel.Full;
                default:
                    throw new ArgumentOutOfRangeException("accessLevel", accessLevel,
                        "The BitLockerAccessLevel value is not one of the enum values.");
            }
        }

        private static BitLockerAccessLevel ConvertBitLockerAccess(BitLockerAccessLevelModel accessLevel)
        {
            switch (accessLevel)
            {
                case BitLockerAccessLevelModel.NoAccess:
                    return BitLockerAccessLevel.NoAccess;
                case BitLockerAccessLevelModel.Read:
                    return BitLockerAccessLevel.Read;
                case BitLockerAccessLevelModel.Full:
                    return BitLockerAccessLevel.Full;
                default:
                    throw new ArgumentOutOfRangeException("accessLevel", accessLevel,
                        "The BitLockerAccessLevelModel value is not one of the enum values.");
            }
        }

        /// <summary>
        /// Keeps only each recipient's Data string, in order. A null list throws in the foreach.
        /// </summary>
        private static List<string> ConvertRecipients(List<Recipient> list)
        {
            List<string> convertedRecipients = new List<string>();
            foreach (var item in list)
            {
                convertedRecipients.Add(item.Data);
            }
            return convertedRecipients;
        }

        /// <summary>
        /// Wraps each string as the Data of a new Recipient, in order. A null list throws in the
        /// foreach.
        /// </summary>
        private static List<Recipient> ConvertRecipients(List<string> list)
        {

            List<Recipient> convertedRecipients = new List<Recipient>();
            foreach (string item in list)
            {
                convertedRecipients.Add(new Recipient() { Data = item });
            }
            return convertedRecipients;
        }
        #endregion

        /// <summary>
        /// Combines the license-derived service info with the current global lists. The editability
        /// flags and both list modes are set here as fixed values rather than read from stored
        /// settings.
        /// </summary>
        public static ECServiceStatusModel GetServiceSettings()
        {
            var status = new ECServiceStatusModel(ServicesHelper.ExtractServiceInfoFromLicense(LicensingHelper.GetLicensingInfo(false, LicensingHelper.ExecuteMethodForSvc.EndPointControl)))
            {
                GlobalBlackList = ServicesHelper.GetGlobalBlacklistedDevices(),
                IsBlacklistEditible = true,
                BlacklistType = ExceptionListMode.UseCustomExceptions,
                GlobalWhiteList = ServicesHelper.GetGlobalWhitelistedDevices(),
                IsWhitelistEditible = true,
                WhitelistType = ExceptionListMode.UseNoExceptions
            };

            return status;
        }

        public static void SaveServiceSettings(ECServiceStatusModel svcStatusModel)
        {
            // Hands the model to ServicesHelper.SaveServiceInfo unchanged.
            ServicesHelper.SaveServiceInfo(svcStatusModel);
        }

        /// <summary>
        /// Builds the dashboard tile. When the service is not enabled by default, only Enabled
        /// false is returned. Otherwise it adds the usage chart and counts managed devices and
        /// devices with EndPointControl active.
        /// </summary>
        public static EndPointControlTileModel GetEndPointControlTileData()
        {
            var model = new EndPointControlTileModel();
            var statusModel = GetServiceSettings();

            // DefaultEnabled from the license-derived service info decides whether the tile shows
            // any data.
            model.Enabled = statusModel != null && statusModel.ServiceInfoModel.DefaultEnabled;

            if (!model.Enabled)
            {
                return model;
            }

            model.EndpointControlDeviceUsageDonutModel = EndPointControlDashboardHelper.GetDeviceControlChartInfo().EndpointControlDeviceUsageDonutModel;

            // Caches each parent group's relation Enabled flag, so a group with many devices costs
            // one remote lookup. Example: three devices in group G with the policy enabled, two of
            // them reporting an enabled EndPointControl status, give TotalManagedDevices 3,
            // TotalECDevices 2 and one lookup.
            var dicPolicies = new Dictionary<string, bool>();

            var allDevices = DevicesHelper.GetAllDevices();
            if (allDevices != null)
            {
                foreach (var device in allDevices)
                {
                    // Devices in the unclassified group count as neither managed nor
                    // EndPointControl devices.
                    if (device.ParentGuid != GroupsHelper.UnClassifiedGroupID)
                    {
                        model.TotalManagedDevices++;

                        // A device with no status list still counts as managed but never as an
                        // EndPointControl device, and its group is not looked up.
                        if (device.ServiceStatuses != null)
                        {
                            if(!dicPolicies.ContainsKey(device.ParentGuid))
                            {
                                var policy = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.FindGroupPolicyRelation(device.ParentGuid, Service.EndPointControl);
                                // A group with no relation is cached as disabled, so none of its
                                // devices count.
                                dicPolicies.Add(device.ParentGuid, policy != null && policy.Enabled);
                            }

                            var serviceEnabledForGroup = dicPolicies[device.ParentGuid];
                            // A device counts only when its group's relation is enabled and the
                            // device carries an enabled status for the EndPointControl service.
                            if (device.ServiceStatuses.Find(status => serviceEnabledForGroup && status.Enabled && status.Service == Service.EndPointControl) != null)
                            {
                                model.TotalECDevices++;
                            }
                        }
                    }
                }
            }

            return model;
        }
    }
}
