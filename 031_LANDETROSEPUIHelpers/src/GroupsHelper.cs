/*
 * Serves the UI's group operations on the current tenant's remote configuration: reading the group
 * tree, creating, renaming, deleting and annotating groups, switching per-service policy relations
 * on or off, and recording patch approve or ignore actions. Nearly every method fetches CSGroups
 * or CSPolicies from RemoteConfiguration.Singleton for the current user and tenant, changes that
 * object in place and then assigns it back to the same property, so a change reaches configuration
 * only through that final assignment. A policy relation ties one group to one service, and new
 * groups get one relation per service through AddGroupAndSetPolicySettings, which both
 * SetupDefaultGroups and AddGroup feed. The root and unclassified groups are handled apart
 * throughout: they are never deleted or renamed here, and bulk enable, disable and patch actions
 * skip the unclassified group.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Core.ConfigurationService;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Patch_Management;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.UI.Helpers.Exceptions;
using LANDETRO.SEP.UI.Models.Dashboard.PatchManagement;
using LANDETRO.SEP.UI.Models.Device;
using LANDETRO.SEP.UI.Models.Group;
using LANDETRO.SEP.UI.Gateway.Communication;

namespace LANDETRO.SEP.UI.Helpers
{
    /// <summary>
    /// All members are static and keep no state between calls; each call fetches the configuration
    /// it needs through RemoteConfiguration.Singleton.
    /// </summary>
    public class GroupsHelper
    {
        /// <summary>
        /// Category passed to every Trace.WriteLine in this class, so all of its messages,
        /// including those from LogError and LogInfo, can be filtered together.
        /// </summary>
        private const string CATEGORY = "GroupsHelper";

        /// <summary>
        /// The GUID of the unclassified group.
        /// This is where all discovered and unclassified devices are.
        /// </summary>
        public static string UnClassifiedGroupID
        {
            // Read straight from Group, so comparing against this property or against
            // Group.UNCLASSIFIED_GRP_GUID gives the same result.
            get { return Group.UNCLASSIFIED_GRP_GUID;}
        }
      
        /// <summary>
        /// The GUID of the root group.
        /// This represents the client's network.
        /// </summary>
        public static string RootGroupID
        {
            // Read straight from Group, so this and Group.ROOT_GRP_GUID are interchangeable in the
            // comparisons below.
            get { return Group.ROOT_GRP_GUID;  }
        }      

        /// <summary>
        /// Builds the group overview chart with one segment per service in two passes over a single
        /// device list: the first pass creates each segment with the group's device total and its
        /// enabled flag, the second counts the devices in the right agent states. Any exception is
        /// traced through LogError and rethrown unchanged.
        /// </summary>
        public static GroupOverviewChartModel GetOverviewChartModel(string groupGuid)
        {
            try
            {
                // Fetched once, so the device total given to every segment and the statuses
                // counted below come from the same snapshot.
                DeviceTilesInfoModel deviceList = DevicesHelper.GetDeviceTilesInfoModel(groupGuid);
                var segementDictionary = new Dictionary<ServiceTypeModel, GroupOverviewChartSegment>();

                // A segment for each service IsServiceEnabled knows; the second loop skips the
                // statuses of the services that have none.
                foreach (ServiceTypeModel enumValue in new[] { ServiceTypeModel.AntiVirus, ServiceTypeModel.PatchManagement, ServiceTypeModel.AssetTracking, ServiceTypeModel.EndPointControl })
                {
                    // The segment label is looked up from a resource key built from the enum name,
                    // for example DeviceServiceStatusModel_Name_AntiVirus.
                    String serviceName = HelperBase.GetString("DeviceServiceStatusModel_Name_" + enumValue);
                    var segement = new GroupOverviewChartSegment(serviceName,enumValue,deviceList.DevicesTileInfo.Count);

                    // The enabled flag comes from the service policy of the group itself, through
                    // IsServiceEnabled, and not from the device statuses.
                    segement.Enabled = IsServiceEnabled(groupGuid, enumValue);
                    // Asset tracking is the only service whose count is set here; for example a
                    // group of 12 devices with asset tracking enabled shows 12, and 0 when
                    // disabled, since the second loop never touches this segment.
                    if (enumValue == ServiceTypeModel.AssetTracking && segement.Enabled)
                    {
                        // for asset tracking service, the agent status of all devices in the group is reported as normal (because we do not have a device agent for AT per se)
                        // so we need to make all devices of the group enabled.
                        segement.EnabledDevicesCount = deviceList.DevicesTileInfo.Count;
                    }
                    // Keyed by service, so the second loop can reach a segment directly from each
                    // device status.
                    segementDictionary[enumValue] = segement;
                }
                // populate enabled devices counts
                foreach (DeviceServiceStatusModel svcStatus in deviceList.DevicesTileInfo.SelectMany(x => x.ServiceStats)
                    .Where(x => x.ServiceNameType != ServiceTypeModel.AssetTracking && segementDictionary.ContainsKey(x.ServiceNameType)))
                {
                    // Only Normal and NotInstalled count; for example three devices reporting
                    // AntiVirus as Normal, NotInstalled and any other status give an AntiVirus
                    // count of 2.
                    if (svcStatus.ServiceAgentStatus == ServiceStatusTypeModel.Normal ||
                        svcStatus.ServiceAgentStatus == ServiceStatusTypeModel.NotInstalled)
                    {
                        // The count grows whether or not the segment is Enabled, so a disabled
                        // service still shows how many devices are in these two states.
                        segementDictionary[svcStatus.ServiceNameType].EnabledDevicesCount++;
                    }
                }

                // The group is matched by GUID without regard to case, after all counting is done.
                Group group = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups.Groups.FirstOrDefault(g=>groupGuid.Equals(g.Guid, StringComparison.InvariantCultureIgnoreCase));

                return new GroupOverviewChartModel
                {
                    GroupName = group.DisplayName,
                    Segments = segementDictionary.Values.ToArray()
                };
            }
            catch (Exception ex)
            {
                LogError("Failed while getting overview chart model", ex);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }


        /// <summary>
        /// Adds new group relations and their policy settings
        /// </summary>
        /// <param name="grpRelList">par</param>
        public static void AddGroupAndSetPolicySettings(List<GroupPolicyRelation> grpRelList)
        {
            try
            {
                // Works in two passes over the same list: first every relation is set up in
                // policies and assigned back, then CSPolicies is fetched again and each relation's
                // single policy is added or updated and assigned back once more. Any failure is
                // traced and rethrown.
                CSPolicies cp = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

                // do relation configuration in policies first
                grpRelList.ForEach(grpRel =>
                {
                    // Sets up the group's relation for the service with its inherited and enabled
                    // flags; this pass does not look at Policies.
                    cp.SetupPoliciesForGroup(grpRel.Group, grpRel.Inherited, grpRel.Enabled, grpRel.ServiceType);
                });

                // save the relations before handling policies
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies = cp;

                // then do policies
                cp = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

                // This pass starts from the CSPolicies fetched after the relations were assigned
                // back, not from the object used in the first pass.
                grpRelList.ForEach(grpRel =>
                {
                    // Only a relation carrying exactly one policy is handled; with none or
                    // several, the group keeps just the relation from the first pass.
                    if (grpRel.Policies.Count == 1)
                    {
                        // A policy whose GUID is not found yet is added for this group and
                        // service; one already known is updated and linked to this group instead,
                        // so repeating the call with the same policy does not add it twice.
                        if (null == cp.FindPolicyByGuid(grpRel.Policies[0].Guid))
                            cp.AddPolicy(grpRel.Policies[0], grpRel.Group.Guid, grpRel.ServiceType);
                        else
                            cp.UpdatePolicy(grpRel.Policies[0], grpRel.Group.Guid);
                    }
                });

                // Assigned back once after all policies, so the whole list's policy changes go out
                // together.
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies = cp;

            }
            catch (Exception ex)
            {
                LogError("Failed while adding groups and relation to policies", ex);
                throw;
            }

        }

        /// <summary>
        /// Constructs a GroupPolicyRelation for Unclassified Grp
        /// </summary>
        /// <param name="svcType"></param>
        /// <returns></returns>
        public static GroupPolicyRelation GetDefaultDiscoveredGrpPolicyRel(Service svcType)
        {
            // The discovered group always gets the unclassified GUID, MASTER_GUID as parent, fixed
            // English display text, and a relation that is neither inherited nor enabled; no
            // Policies are set, so AddGroupAndSetPolicySettings only creates its relation.
            GroupPolicyRelation disGPA = new GroupPolicyRelation
            {
                Group = new Group
                {
                    Guid = Group.UNCLASSIFIED_GRP_GUID,
                    DisplayName = "Discovered Devices",
                    Description = "A list of devices discovered in your network",
                    Notes = "",
                    ParentGuid = Group.MASTER_GUID
                },
                Inherited = false,
                Enabled = false,
                ServiceType = svcType,
            };

            // A new object is built on each call, so callers can change it without affecting the
            // next call.
            return disGPA;
        }

        /// <summary>
        /// Constructs a GroupPolicyRelation for Root Grp, the group representing a client's network
        /// </summary>
        /// <param name="policy"></param>
        /// <param name="svcEnabledByDefault"></param>
        /// <returns></returns>
        public static GroupPolicyRelation GetDefaultNetworkGrpPolicyRel(Policy policy, bool svcEnabledByDefault)
        {
            // The root group's name is the active tenant followed by " Network", so a tenant named
            // North gives "North Network"; the service type comes from the policy and the given
            // policy is the relation's only one, so AddGroupAndSetPolicySettings will add or
            // update it.
            GroupPolicyRelation netGPA = new GroupPolicyRelation
            {
                Group = new Group
                {
                    Guid = Group.ROOT_GRP_GUID,
                    DisplayName = AuthenticationHelper.ActiveTenant + " Network",
                    Description = string.Empty,
                    Notes = "",
                    ParentGuid = Group.MASTER_GUID
                },
                Inherited = false,
                Enabled = svcEnabledByDefault,
                ServiceType = policy.ServiceType,
                Policies = new List<Policy> { policy}
            };
            return netGPA;
        }

        /// <summary>
        /// Constructs default groups based on MSP defaults
        /// </summary>
        /// <param name="policy"></param>
        /// <param name="serversGrpGuid"></param>
        /// <param name="workStationsGrpGuid"></param>
        /// <param name="laptopsGrpGuid"></param>
        /// <param name="svcEnabledByDefault"></param>
        /// <returns></returns>
        public static List<GroupPolicyRelation> GetDefaultGroupPolicyReleations(Policy policy, string serversGrpGuid, string workStationsGrpGuid, string laptopsGrpGuid, bool svcEnabledByDefault = false)
        {
            // The default relations are built by ConfigurationManager for the active tenant; this
            // method only supplies the tenant and passes the other arguments on.
            ConfigurationManager cm = new ConfigurationManager();
            return cm.GetDefaultGroupPolicyRelations(policy, serversGrpGuid, workStationsGrpGuid, laptopsGrpGuid, AuthenticationHelper.ActiveTenant, svcEnabledByDefault);
        }

        /// <summary>
        /// When config client is called for the first time, then based on MSP defauts we look
        /// for groups, relations, pollicies, using default legacy values
        /// i.e in case of AT, all devs are in one group
        /// </summary>
        public static void SetupDefaultGroups()
        {
            // Any failure in the setup is traced with the full exception text and rethrown.
            try
            {
                Trace.WriteLine("Set default groups for tenant>>", GroupsHelper.CATEGORY);

                // Read once; both branches decide from this snapshot, so groups added by the calls
                // below are not seen again by the checks in the else branch.
                CSGroups csg = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

                // A missing CSGroups, a null list and an empty list are all treated as a tenant
                // with no groups yet and get the full default set; otherwise only the root and
                // unclassified groups are checked.
                if (null == csg || null == csg.Groups || csg.Groups.Count == 0)
                {
                    csg = new CSGroups();
                    csg.Groups = new List<Group>();

                    Trace.WriteLine("Adding groups...", GroupsHelper.CATEGORY);

                    // Servers, Workstations and Laptops groups
                    String serversGrpGuid = Guid.NewGuid().ToString();
                    // These three GUIDs are made once and passed to all four services below, so
                    // every service's relations point at the same servers, workstations and
                    // laptops groups rather than at separate copies.
                    String workStationGrpGuid = Guid.NewGuid().ToString();
                    String laptopsGrpGuid = Guid.NewGuid().ToString();

                    #region default policies, groups and relations

                    #region AT default policy, groups and relations

                    // in AT case, by default service will be enabled
                    AddGroupAndSetPolicySettings(GetDefaultGroupPolicyReleations(AssetTrackingHelper.GetDefaultATPolicy(),
                                                       serversGrpGuid, workStationGrpGuid, laptopsGrpGuid,
                                                       true));

                    #endregion

                    #region PM default policy, groups and relations

                    // in PM case, by default service will be disabled
                    AddGroupAndSetPolicySettings(GetDefaultGroupPolicyReleations(PatchMgmtHelper.GetDefaultPMPolicy(),
                                                       serversGrpGuid, workStationGrpGuid, laptopsGrpGuid,
                                                       false));

                    #endregion

                    #region AV default policy, groups and relations

                    // in AV case, by default service will be disabled
                    AddGroupAndSetPolicySettings(GetDefaultGroupPolicyReleations(AVHelper.GetDefaultAVPolicy(),
                                                       serversGrpGuid, workStationGrpGuid, laptopsGrpGuid,
                                                       false));

                    #endregion

                    #region EC default policy, groups and relations

                    // in EC case, by default service will be disabled
                    AddGroupAndSetPolicySettings(GetDefaultGroupPolicyReleations(EndPointControlHelper.GetDefaultECPolicy(),
                                                                                 serversGrpGuid, workStationGrpGuid,
                                                                                 laptopsGrpGuid, false));

                    #endregion

                    #endregion

                    // Claims are refreshed only after all four services have their groups,
                    // relations and policies.
                    AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();

                }
                else
                {
                    // then just make sure Discovered Group exists
                    if (null == csg.Groups.FirstOrDefault(g => null != g.Guid && g.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // One call per service, so the discovered group ends up with a disabled,
                        // non-inherited relation for each of the four services; claims are
                        // refreshed once after the last of them.
                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultDiscoveredGrpPolicyRel(Service.PatchManagement) }.ToList());

                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultDiscoveredGrpPolicyRel(Service.AntiVirus) }.ToList());

                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultDiscoveredGrpPolicyRel(Service.AssetTracking) }.ToList());

                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultDiscoveredGrpPolicyRel(Service.EndPointControl) }.ToList());

                        AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();

                    }
                    // then just make sure Root Group exists
                    if (null == csg.Groups.FirstOrDefault(g => null != g.Guid && g.Guid.Equals(Group.ROOT_GRP_GUID, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // Each root relation carries that service's default policy; asset tracking
                        // is the only service enabled by default, matching the full setup above.
                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultNetworkGrpPolicyRel(PatchMgmtHelper.GetDefaultPMPolicy(), false) }.ToList());

                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultNetworkGrpPolicyRel(AVHelper.GetDefaultAVPolicy(), false) }.ToList());

                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultNetworkGrpPolicyRel(AssetTrackingHelper.GetDefaultATPolicy(), true) }.ToList());

                        AddGroupAndSetPolicySettings(new GroupPolicyRelation[] { GroupsHelper.GetDefaultNetworkGrpPolicyRel(EndPointControlHelper.GetDefaultECPolicy(), false) }.ToList());

                        AuthenticationHelper.RefreshAuthenticationClaimsForThisTenant();
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception text is added to the message so the trace holds the cause even
                // though the exception is rethrown.
                Trace.WriteLine("Error while setting default group list for tenant" + ex.ToString(), CATEGORY);
                throw;
            }
        }            


        /// <summary>
        /// Maps a group to the tree node the UI renders, with the policy flag and the permission
        /// flags for this group's GUID; returns null when given null. A group whose GUID is null or
        /// blank makes AnyPolicyDefinedForGroup throw ArgumentNullException.
        /// </summary>
        public static GroupNodeModel GetGroupNodeModel(Group csGrp)
        {
            if(null != csGrp)
            {
                // Decided before the node is built; root always counts as having a policy and
                // unclassified never does.
                bool anyPolEnabled = AnyPolicyDefinedForGroup(csGrp.Guid);
                // The node starts collapsed and always as a folder; AddChildren later sets
                // expanded when children exist, and extraClasses is policy-defined only when a
                // policy exists, empty otherwise.
                GroupNodeModel model = new GroupNodeModel()
                {
                    title = csGrp.DisplayName,
                    guid = csGrp.Guid,
                    lazy = false,
                    expanded = false,
                    folder = true,
                    extraClasses = anyPolEnabled ? "policy-defined" : string.Empty,
                    AddGroupAllowed = PermissionsHelper.IsUserAllowedToAddGroups(csGrp.Guid),
                    ModifyGroupAllowed = PermissionsHelper.IsUserAllowedToModifyGroups(csGrp.Guid),
                    ViewGroupAllowed = PermissionsHelper.IsUserAllowedToViewGroups(csGrp.Guid),
                    MoveDevsGroupAllowed = PermissionsHelper.IsUserAllowedToMoveDevices(csGrp.Guid),
                    RemoveDevsGroupAllowed = PermissionsHelper.IsUserAllowedToRemoveDevices(csGrp.Guid),
                    ManageOpsDevsGroupAllowed = PermissionsHelper.IsUserAllowedToManageDevicesOperations(csGrp.Guid),
                    ModifyPolicyAllowed = PermissionsHelper.IsUserAllowedToModifyPolicySettings(csGrp.Guid),
                    DefinePolicyAllowed = PermissionsHelper.IsUserAllowedToDefinePolicyExceptions(csGrp.Guid),
                    DisablePolicyAllowed = PermissionsHelper.IsUserAllowedToDisablePolicies(csGrp.Guid),
                    ManagePMAllowed = PermissionsHelper.IsUserAllowedToManagePM(csGrp.Guid),
                    ManageAVAllowed = PermissionsHelper.IsUserAllowedToManageAV(csGrp.Guid),
                    ManageECAllowed = PermissionsHelper.IsUserAllowedToManageEC(csGrp.Guid)

                };

                return model;
            }
            return null;
        }

        /// <summary>
        /// Answers without a remote query for the two fixed groups and asks the remote
        /// configuration for any other group of the active tenant.
        /// </summary>
        public static bool AnyPolicyDefinedForGroup(string groupGuid)
        {
            // Null, empty and whitespace-only GUIDs all throw, so callers must hold a real GUID
            // before asking.
            if (string.IsNullOrWhiteSpace(groupGuid))
            {
                throw new ArgumentNullException("groupGuid");
            }
            // Compared without regard to case, so an upper-case root GUID still takes this fast
            // path.
            if (groupGuid.Equals(RootGroupID, StringComparison.InvariantCultureIgnoreCase))
            {
                return true; // for root group, always true
            }
            else if (groupGuid.Equals(UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase))
            {
                return false; // for unclassified group, always false
            }
            else
            {
                // more expensive check
                return RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                    .AnyPolicyDefinedForGroup(AuthenticationHelper.ActiveTenant, groupGuid);
            }
        }

        /// <summary>
        /// Maps a group to a GroupModel, returning null when given null; a null or whitespace
        /// description is replaced by the literal text Description, and SettingsID is always -1
        /// here.
        /// </summary>
        public static GroupModel GetGroupModel(Group csGrp)
        {
            if (null != csGrp)
            {
                GroupModel model = new GroupModel()
                {
                    Guid = csGrp.Guid,
                    Description = (string.IsNullOrWhiteSpace(csGrp.Description) ? "Description" : csGrp.Description),
                    Name = csGrp.DisplayName,
                    SettingsID = -1
                };

                return model;
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when CSGroups or its list is missing instead of throwing.
        /// </summary>
        public static int GetGroupsCount()
        {
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            return csGrps != null && csGrps.Groups != null ? csGrps.Groups.Count : 0;
        }

        /// <summary>
        /// Builds the whole group tree starting from the root group and returns null when there are
        /// no groups or no root group among them.
        /// </summary>
        public static GroupNodeModel GetGroupsModel()
        {
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            GroupNodeModel returnCompanyGrpModel = null;

            if(null != csGrps && null != csGrps.Groups && csGrps.Groups.Count != 0)
            {
                // Groups with a null GUID are skipped, and the match ignores case.
                Group csGrp = csGrps.Groups.FirstOrDefault(g => null != g.Guid && g.Guid.Equals(Group.ROOT_GRP_GUID, StringComparison.InvariantCultureIgnoreCase));

                if (null != csGrp)
                {
                    // The root node is built first and then filled recursively by AddChildren, so
                    // the returned node holds the full tree beneath root.
                    returnCompanyGrpModel = AddChildren(csGrps, csGrp.Guid, GetGroupNodeModel(csGrp));
                }
            }

            return returnCompanyGrpModel;
        }

        /// <summary>
        /// Dispatches to the helper that owns the given service's policy; every value other than
        /// the four listed services throws ArgumentOutOfRangeException.
        /// </summary>
        public static bool IsServiceEnabled(string groupGuid, ServiceTypeModel serviceType)
        {
            switch (serviceType)
            {
                case ServiceTypeModel.AntiVirus:
                    return AVHelper.IsPolicyEnabled(groupGuid);                    
                case ServiceTypeModel.AssetTracking:
                    return AssetTrackingHelper.IsPolicyEnabled(groupGuid);                    
                case ServiceTypeModel.PatchManagement:
                    return PatchMgmtHelper.IsPolicyEnabled(groupGuid);
                case ServiceTypeModel.EndPointControl:
                    return EndPointControlHelper.IsPolicyEnabled(groupGuid);                        
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
        }

        /// <summary>
        /// Returns list of all child groups fom a given parent group ID
        /// returned in GroupTileInfoModel[], ready to be used in group overview
        /// </summary>
        /// <param name="parentGroupId">the GUID of the parent</param>
        /// <returns></returns>
        public static IList<GroupTileInfoModel> GetChildGroups(string parentGroupId)
        {
            // Lists only direct children of the given parent, matched without regard to case, and
            // evaluates all four services for each child, so n children cost 4n policy checks.
            IList<GroupTileInfoModel> model = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen())
                .CSGroups.Groups.Where(g => g.ParentGuid.Equals(parentGroupId, StringComparison.InvariantCultureIgnoreCase))
                .Select(x => new GroupTileInfoModel
                {
                    Guid = x.Guid,
                    Name = x.DisplayName,
                    Services = new GroupServiceModel[]
                    {
                        new GroupServiceModel{Type = ServiceTypeModel.AntiVirus, Enabled = GroupsHelper.IsServiceEnabled(x.Guid, ServiceTypeModel.AntiVirus)},
                        new GroupServiceModel{Type = ServiceTypeModel.PatchManagement, Enabled = GroupsHelper.IsServiceEnabled(x.Guid, ServiceTypeModel.PatchManagement)},
                        new GroupServiceModel{Type = ServiceTypeModel.AssetTracking, Enabled = GroupsHelper.IsServiceEnabled(x.Guid, ServiceTypeModel.AssetTracking)},
                        new GroupServiceModel{Type = ServiceTypeModel.EndPointControl, Enabled = GroupsHelper.IsServiceEnabled(x.Guid, ServiceTypeModel.EndPointControl)},
                    }
                }).ToList();
            return model;
        }

        /// <summary>
        /// Looks up one group by GUID and adds per-service inheriting flags; throws
        /// UIInternalException with GroupNOTFound when no group matches.
        /// </summary>
        public static GroupModel GetGroup(string grpGuid)
        {
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            Group csGrp = null;

            try
            {
                // Any exception during the lookup is caught and treated the same as no match, so
                // both end in the GroupNOTFound exception below.
                csGrp = csGrps.Groups.Where(g => g.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            }
            catch 
            {
                csGrp = null;
            }

            if (null != csGrp)
            {
                GroupModel gm = GroupsHelper.GetGroupModel(csGrp);

                // The two fixed groups always report no inheriting for patch management, antivirus
                // and endpoint control; this comparison is ordinal, so it relies on the GUID being
                // stored in the same case as the constants.
                if(gm.Guid == GroupsHelper.RootGroupID || gm.Guid == GroupsHelper.UnClassifiedGroupID)
                {
                    gm.PMInheritingSettings = false;
                    gm.AVInheritingSettings = false;
                    gm.ECInheritingSettings = false;
                }
                else
                {
                    // Asset tracking has no inheriting flag set here; only the three services
                    // below are queried for the group.
                    gm.PMInheritingSettings = PatchMgmtHelper.PolicyInheritedForGrp(grpGuid);
                    gm.AVInheritingSettings = AVHelper.PolicyInheritedForGrp(grpGuid);
                    gm.ECInheritingSettings = EndPointControlHelper.PolicyInheritedForGrp(grpGuid);
                }

                return gm;
            }

            throw new UIInternalException("GroupNOTFound");            
        }

        public static string GetGroupName(string grpGuid)
        {
            // Same lookup as GetGroup but returns only the display name.
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            Group csGrp = null;

            try
            {
                // Any exception during the lookup is swallowed, so an unknown GUID leaves the
                // group null.
                csGrp = csGrps.Groups.Where(g => g.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            }
            catch
            {
                csGrp = null;
            }

            if (null == csGrp)
            {
                // Both an unknown GUID and a failed lookup end here with GroupNOTFound.
                throw new UIInternalException("GroupNOTFound");
            }

            return csGrp.DisplayName;
        }

        /// <summary>
        /// Starts the recursive collection with a fresh list and the current CSGroups.
        /// </summary>
        public static List<string> GetGroupChildrenGuids(string parentGuid)
        {
            return GetGroupChildrenGuids(null, null, parentGuid);
        }

        /// <summary>
        /// Collects the GUIDs of all descendants of a parent, depth first, in the given list; a
        /// null list or null CSGroups is replaced, and the parent's own GUID is not included. For
        /// example root R with children A and B, where A has child C, gives A, C, B.
        /// </summary>
        public static List<string> GetGroupChildrenGuids(CSGroups csGrps, List<string> childGuids, string parentGuid)
        {
            if (null == childGuids)
            {
                childGuids = new List<string>();
            }

            if(null == csGrps)
                csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            // Groups with a null parent are skipped, and parent GUIDs are matched without regard
            // to case.
            List<Group> grps = csGrps.Groups.Where(g => null != g.ParentGuid && g.ParentGuid.Equals(parentGuid, StringComparison.InvariantCultureIgnoreCase)).ToList();

            grps.ForEach(c =>
                {
                    childGuids.Add(c.Guid);
                    // Passing the same CSGroups and list down means the whole tree is read from
                    // one snapshot and collected into one list.
                    GetGroupChildrenGuids(csGrps, childGuids, c.Guid);
                });

            return childGuids;
        }

        /// <summary>
        /// Finds and returns all the valid Group GUIDs for this particular client
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllGroupGuids()
        {
            // Every group of the tenant is returned, including the root and unclassified groups;
            // the patch methods below use this when no groups are given.
            return RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups.Groups
                .Select(grp => grp.Guid).ToList();
        }

        /// <summary>
        /// Tells whether a sibling under the given parent already has this name, compared after
        /// trimming and without regard to case, so "  Servers " and "servers" collide.
        /// </summary>
        public static bool GroupNameInUse(string grpName, string parentGrpGuid)
        {
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            Group csGrp = null;

            try
            {
                // First throws when nothing matches; the catch turns that, and any other exception
                // during the scan, into no match.
                csGrp = csGrps.Groups.Where(g => g.DisplayName.Trim().Equals(grpName.Trim(), StringComparison.InvariantCultureIgnoreCase)
                    && g.ParentGuid.Equals(parentGrpGuid, StringComparison.InvariantCultureIgnoreCase)).First();
            }
            catch
            {
                csGrp = null;
            }
            // True only when a matching group was found.
            return !(csGrp == null);
        }

        /// <summary>
        /// Creates a group under an existing parent and returns its new GUID; returns null and only
        /// logs when the parent is not found, and throws when the parent GUID is null or blank.
        /// </summary>
        public static string AddGroup(string newGroupName, string parentGroupGuid)
        {
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            Group parentCsGrp = null;
            string guid = null;

            if (!string.IsNullOrWhiteSpace(parentGroupGuid))
            {
                // The parent is matched by GUID without regard to case.
                parentCsGrp = csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(parentGroupGuid, StringComparison.InvariantCultureIgnoreCase));

                if (null != parentCsGrp)
                {
                    // One GUID is made before the loop, so all four per-service relations below
                    // describe the same new group.
                    guid = Guid.NewGuid().ToString();

                    // Each service gets its own call to AddGroupAndSetPolicySettings with a single
                    // relation that is inherited and carries no policy.
                    foreach (ServiceTypeModel svc in new ServiceTypeModel[] { ServiceTypeModel.AntiVirus, ServiceTypeModel.AssetTracking, ServiceTypeModel.EndPointControl, ServiceTypeModel.PatchManagement })
                    {
                        List<GroupPolicyRelation> groupPolicyRelList = new List<GroupPolicyRelation>();
                        // The description starts out equal to the name, and the enabled state of
                        // each service is copied from the parent's relation for that service.
                        groupPolicyRelList.Add(new GroupPolicyRelation
                        {
                            Group = new Group
                            {
                                Guid = guid,
                                DisplayName = newGroupName,
                                Description = newGroupName,
                                Notes = "",
                                ParentGuid = parentGroupGuid
                            },
                            Inherited = true,
                            Enabled = GroupsHelper.IsParentServiceEnabled(svc, parentGroupGuid),
                            ServiceType = GroupsHelper.ConvertToCSSvcType(svc)
                        });
                        // Called once per service, so a failure on a later service leaves the
                        // earlier services' relations already assigned back.
                        AddGroupAndSetPolicySettings(groupPolicyRelList);
                    }
                  

                    LogInfo(string.Format("Created a new group {0} under parent group {1}", newGroupName, parentCsGrp.DisplayName));

                }
                else
                {
                    // No exception is raised for a missing parent; the caller only sees the null
                    // GUID returned.
                    LogError(string.Format("Trying to add a group to a parent group {0}, which does not exist", parentGroupGuid));
                }
                
            }
            else
            {
                LogError("Trying to add a group with an empty parent GUID");
                // A null, empty or whitespace parent GUID stops the add with an exception instead
                // of a null result.
                throw new Exception("Trying to add a group with empty parent guid");
            }

            // Null unless a parent was found and the group was created.
            return guid;
        }

        /// <summary>
        /// Reads the parent's relation for the service from CSPolicies; when the parent has no
        /// relation for it, asset tracking counts as enabled and every other service as disabled.
        /// </summary>
        public static bool IsParentServiceEnabled(ServiceTypeModel svcType, string parentGrpGuid)
        {
            // The relation must match both the parent GUID, without regard to case, and the
            // converted service type.
            var parent = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies
                    .Relations.ToList().FirstOrDefault(relation => relation.Group.Guid.Equals(parentGrpGuid, StringComparison.InvariantCultureIgnoreCase)
                    && relation.ServiceType == ConvertToCSSvcType(svcType));

            if (parent == null)        
            {
                if (svcType == ServiceTypeModel.AssetTracking)
                    return true; //if service is AT, we will enable it, otherwise it will be disabled
                else
                    return false;
            }
            else
                return parent.Enabled;
        }

        /// <summary>
        /// Deletes a group
        /// </summary>
        /// <param name="grpGuid">The guid of the group that we want to delete</param>
        public static void DeleteGroup(string grpGuid)
        {
            // we cannot delete the Unclassified or Network groups, cause they might contain managed devices
            if(!grpGuid.Equals(GroupsHelper.UnClassifiedGroupID, StringComparison.InvariantCultureIgnoreCase)
               && !grpGuid.Equals(GroupsHelper.RootGroupID, StringComparison.InvariantCultureIgnoreCase))
            {
                // Only reached for groups other than the two fixed ones; for those nothing happens
                // and no error is raised.
                CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

                // RemoveGroup is given a Group holding only the GUID, so the removal can only rely
                // on that GUID.
                csGrps.RemoveGroup(new Group
                {
                    Guid = grpGuid
                });

                // The change is kept only through this assignment back to CSGroups.
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups = csGrps;
            }
            
        }

        /// <summary>
        /// Makes the service enabled for exactly the listed groups and disabled for every other
        /// group with a relation for that service, skipping the unclassified group; the single
        /// entry * enables it everywhere.
        /// </summary>
        public static void SetGroupsServiceEnabledAndRestDisabledValue(IEnumerable<string> grpsGuid, ServiceTypeModel svcType)
        {
            CSPolicies csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;

            // A missing permission does not stop the loop; the remaining relations are still
            // changed, the result is assigned back, and only then is the exception thrown.
            bool failedToEnableOne = false;

            // Iterates over a copy of Relations, so EnablePolicies can change the relations
            // without disturbing this loop.
            csPolicies.Relations.ToList().ForEach(relation =>
                {
                    // An exception on one relation is traced and skipped, so the other relations
                    // are still processed.
                    try
                    {
                        // The unclassified check here is ordinal and case-sensitive, unlike most
                        // GUID comparisons in this class.
                        if (relation.ServiceType == GroupsHelper.ConvertToCSSvcType(svcType) && !relation.Group.Guid.Equals(GroupsHelper.UnClassifiedGroupID))
                        {

                            // A * anywhere in the list selects every relation; otherwise
                            // membership is an exact, case-sensitive match through Contains.
                            if (grpsGuid.Contains(relation.Group.Guid) || grpsGuid.Contains("*"))
                            {
                                // Relations already in the wanted state are left alone, so they
                                // need no permission check.
                                if (!relation.Enabled) // only set the ones that need to be eanbled
                                {
                                    // The same permission check is used for enabling and for
                                    // disabling.
                                    if (PermissionsHelper.IsUserAllowedToDisablePolicies(relation.Group.Guid))
                                    {
                                        csPolicies.EnablePolicies(relation.Group.Guid, true, GroupsHelper.ConvertToCSSvcType(svcType));
                                    }
                                    else
                                    {
                                        failedToEnableOne = true;
                                    }
                                }
                            }
                            else
                            {
                                // For example with groups A, B and C enabled and a list holding
                                // only A, the relations of B and C are disabled and A is left as
                                // it is.
                                if (relation.Enabled) // only disable ones that need to be disabled
                                {
                                    if (PermissionsHelper.IsUserAllowedToDisablePolicies(relation.Group.Guid))
                                    {
                                        csPolicies.EnablePolicies(relation.Group.Guid, false, GroupsHelper.ConvertToCSSvcType(svcType));
                                    }
                                    else
                                    {
                                        failedToEnableOne = true;
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // The group GUID is included so a failure can be traced to one relation.
                        LogError(string.Format("Enable/Disable grp policy rel for svc {0} for grp {1} failed", svcType.ToString(), relation.Group.Guid), ex);
                    }
                }

                );

            // Assigned back before the permission exception below, so every change that was
            // allowed is kept.
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies = csPolicies;

            if (failedToEnableOne)
            {
                // Raised after the save when at least one group lacked the permission.
                throw new UIInternalException("NoDisablePermForGrp");
            }
        }

        /// <summary>
        /// Based on the svcType given, it will return a List of GroupModel that have this service enabled
        /// </summary>
        /// <param name="svcType">The ServiceTypeModel that we want enabled in the returned List</param>
        /// <returns></returns>
        public static List<GroupModel> GetGroupsWithServiceEnabled(ServiceTypeModel svcType)
        {
            // Collects a GroupModel for every relation of the service that is enabled; an
            // exception on one relation is traced and that relation is skipped.
            List<GroupModel> groupsWithSvcEnabled = new List<GroupModel>();

            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.Relations.ToList()
            .ForEach(relation =>
            {
                try
                {
                    // The unclassified group is not excluded here, so it appears whenever its
                    // relation for the service is enabled.
                    if (relation.ServiceType == GroupsHelper.ConvertToCSSvcType(svcType) && relation.Enabled)
                        groupsWithSvcEnabled.Add(GroupsHelper.GetGroupModel(relation.Group));
                }
                catch (Exception ex)
                {
                    LogError(string.Format("Enable/Disable grp policy rel for svc {0} for grp {1} failed", svcType.ToString(), relation.Group.Guid), ex);
                }
            }
            );

            return groupsWithSvcEnabled;
        }

        /// <summary>
        /// Returns the number of services a group has.
        /// Set onlyEnabledServices to return only the enabled services, otherwise all services are counted
        /// </summary>
        /// <param name="groupGuid"></param>
        /// <param name="onlyEnabledServices"></param>
        /// <returns></returns>
        public static int GetNumberOfServicesByGroup(string groupGuid, bool onlyEnabledServices)
        {
            // Counts the group's relations, one per service for groups built by this class.
            LogInfo(string.Format("GetNumberOfServicesByGroup groupGuid={0}, enabledServices={1}", groupGuid, onlyEnabledServices));

            // With onlyEnabledServices true only enabled relations count, with false all do; for
            // example a group with four relations of which one is enabled gives 1 and 4.
            List<GroupPolicyRelation> groupPolicyRelationList = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies.Relations.FindAll(pga => pga.Group.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase)
                && (onlyEnabledServices ? pga.Enabled == onlyEnabledServices : true));

            LogInfo(string.Format("GetNumberOfServicesByGroup result: {0}", groupPolicyRelationList.Count));

            return groupPolicyRelationList.Count;
        }

        /// <summary>
        /// Disables the service on every group with a relation for it except the unclassified
        /// group; groups without permission are skipped, the rest are saved, and then
        /// UIInternalException NoDisablePermForGrp is thrown.
        /// </summary>
        public static void DisableAllGroupsService(ServiceTypeModel svcType)
        {
            CSPolicies csPolicies = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies;            

            bool failedToDisableOne = false;

            csPolicies.Relations.ToList().ForEach(relation =>
                {
                    try
                    {
                        // The unclassified check is ordinal, and relations of other services are
                        // not touched.
                        if (relation.ServiceType == GroupsHelper.ConvertToCSSvcType(svcType) && !relation.Group.Guid.Equals(GroupsHelper.UnClassifiedGroupID))
                        {
                            if (PermissionsHelper.IsUserAllowedToDisablePolicies(relation.Group.Guid))
                            {
                                csPolicies.EnablePolicies(relation.Group.Guid, false, GroupsHelper.ConvertToCSSvcType(svcType));
                            }
                            else
                            {
                                failedToDisableOne = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError(string.Format("Disabling grp policy rel for svc {0} for grp {1} failed", svcType.ToString(), relation.Group.Guid), ex);
                    }
                }

                );

            // Assigned back before the exception below, so every allowed disable is kept.
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSPolicies = csPolicies;

            if (failedToDisableOne)
            {
                // Raised after the save when at least one group lacked the permission.
                throw new UIInternalException("NoDisablePermForGrp");
            }
        }

        /// <summary>
        /// Renames a group and updates its description, refusing a name already used by a sibling;
        /// the group must exist, since it is read without a null check.
        /// </summary>
        public static void SaveGroup(GroupModel group)
        {
            // CSGroups is read once, so the duplicate check and the change below use the same
            // snapshot.
            CSGroups csGrps =  RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            Group csG = csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase));
            // The sibling check runs only when the group's parent is itself among the groups, so a
            // group whose parent is outside the list is never checked for duplicates.
            if (null != csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(csG.ParentGuid, StringComparison.InvariantCultureIgnoreCase)))
            {
                List<Group> siblingGrps = csGrps.GetChildGroups(csG.ParentGuid).ToList();
                // The group being saved is excluded by GUID, so keeping its own name, or changing
                // only its case or surrounding spaces, does not count as a clash.
                if (null != siblingGrps.FirstOrDefault(g => !g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase) &&
                                                               g.DisplayName.Trim().Equals(group.Name.Trim(),
                                                                                           StringComparison.
                                                                                               InvariantCultureIgnoreCase)))
                {
                    throw new Exception("Sibling group with same name already exists!");
                }
            }

            // Root and unclassified keep their name and description; the collection is still
            // assigned back below, so the call ends without an error.
            if (csG.Guid != Group.ROOT_GRP_GUID && csG.Guid != Group.UNCLASSIFIED_GRP_GUID)
            {
                csG.DisplayName = group.Name;
                // A null description keeps the old one, while an empty string replaces it.
                if (null != group.Description)
                    csG.Description = group.Description;
            }

            // The change is kept only through this assignment back to CSGroups.
            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups = csGrps;
        }

        /// <summary>
        /// Returns the group's notes, matched by GUID without regard to case, or throws
        /// GroupNOTFound.
        /// </summary>
        public static string GetGroupNotes(string grpGuid)
        {
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            Group csG = csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase));

            if (null == csG)
            {
                throw new UIInternalException("GroupNOTFound");
            }

            return csG.Notes;
        }

        /// <summary>
        /// Replaces the group's notes, with null allowed, and assigns CSGroups back; an unknown
        /// GUID throws GroupNOTFound before anything is written.
        /// </summary>
        public static void SaveGroupNotes(string grpGuid, string notes)
        {
            CSGroups csGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            Group csG = csGrps.Groups.FirstOrDefault(g => g.Guid.Equals(grpGuid, StringComparison.InvariantCultureIgnoreCase));

            if (null == csG)
            {
                throw new UIInternalException("GroupNOTFound");
            }

            // The notes are changed on the group inside the fetched CSGroups, so assigning that
            // collection back carries the change.
            csG.Notes = notes;

            RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups = csGrps;
        }

        /// <summary>
        /// Given an GroupNodeModel and a rootGuid, get all the children Groups and add them to the GroupNodeModel children
        /// </summary>
        /// <param name="csGrps"></param>
        /// <param name="rootGuid"></param>
        /// <param name="nodeModel"></param>
        /// <returns></returns>
        public static GroupNodeModel AddChildren(CSGroups csGrps, string rootGuid, GroupNodeModel nodeModel)
        {
            // Direct children of rootGuid, matched without regard to case; this list is never
            // null, so the outer else branch below never runs.
            List<Group> childGrps = csGrps.Groups.Where(g => g.ParentGuid.Equals(rootGuid, StringComparison.InvariantCultureIgnoreCase)).ToList();

            if (null != childGrps)
            {
                // With children the node is expanded; without them it stays collapsed, and either
                // way it is marked as a folder.
                if (childGrps.Count > 0)
                {
                    nodeModel.expanded = true;
                    nodeModel.folder = true;

                    childGrps.ForEach(c =>
                    {
                        GroupNodeModel childNode = GetGroupNodeModel(c);
                        nodeModel.children.Add(childNode);

                        // Recurses into each child with the same CSGroups, so the tree below this
                        // node is built depth first; the node is already in the children list, so
                        // the returned value is only reassigned to the local variable.
                        childNode = AddChildren(csGrps, c.Guid, childNode);

                    });
                }
                else
                {
                    // A leaf group stays a folder, so the tree still shows it as a group rather
                    // than as an item.
                    nodeModel.expanded = false;
                    nodeModel.folder = true;
                }
            }
            else
            {
                nodeModel.expanded = false;
                nodeModel.folder = true;
            }



            return nodeModel;
        }        

        /// <summary>
        /// Marks each given patch as ignored on each given group, or on all groups when none are
        /// given, then assigns CSGroups back and clears the patch management cache; throws
        /// AccessDenied when none of the groups is allowed.
        /// </summary>
        public static void IgnorePatchUpdatesForGroups(List<string> encodedPids, List<string> groupGuids)
        {
            // A null list and an empty list both mean every group, including root.
            if (null == groupGuids || groupGuids.Count == 0)
            {
                // no group given, so all groups are impacted
                groupGuids = GroupsHelper.GetAllGroupGuids();
            }

            // All groups are changed on this single CSGroups and assigned back once at the end.
            CSGroups groups = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            // Shared by all iterations and set afresh on each one before use.
            Group csGroup = null;
            int totalGroupAllowed = 0;
            
            groupGuids.ForEach(groupGuid =>
            {
                // The unclassified check is ordinal, and groups without patch management
                // permission are skipped without an error.
                if (!groupGuid.Equals(GroupsHelper.UnClassifiedGroupID) && PermissionsHelper.IsUserAllowedToManagePM(groupGuid))
                {
                    // Counted before the lookup, so an allowed GUID that matches no group still
                    // counts as allowed.
                    totalGroupAllowed++;
                    csGroup = groups.FindGroup(groupGuid);

                    if (null != csGroup)
                    {
                        encodedPids.ForEach(encodedPid =>
                        {
                            // Each patch is looked up again for every group, by its encoded id
                            // with en as the language, to get the date and title stored with the
                            // action.
                            PatchUpdateTableRowModel pRow = PatchManagementDashboardHelper.GetPatchById(encodedPid, "en");
                            csGroup.SetActionForPatch(new PatchApproval
                            {
                                Action = ApprovalAction.Ignore,
                                PatchDate = pRow.Date,
                                PatchTitle = pRow.Title
                            });
                        });
                    }
                }

            });

            // For example three groups of which none is allowed gives AccessDenied and nothing is
            // saved; one allowed group out of three is enough to save.
            if (totalGroupAllowed == 0 && groupGuids.Count > 0)
            {
                throw new UIInternalException("AccessDenied");
            }
            else
            {
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups = groups;
                // The cache is cleared only after the save, so the dashboard shows the new actions
                // on its next read.
                PatchManagementDashboardHelper.ClearPatchMgmtCache();
            }
        }

        /// <summary>
        /// Like IgnorePatchUpdatesForGroups but for one patch given by title and date, and without
        /// clearing the patch management cache; patchDigest is not used in the body.
        /// </summary>
        public static void IgnorePatchUpdateForGroups(string patchDigest, string patchTitle, DateTime patchDate, List<string> groupGuids)
        {
            if (null == groupGuids || groupGuids.Count == 0)
            {
                // no group given, so all groups are impacted
                groupGuids = GroupsHelper.GetAllGroupGuids();
            }

            CSGroups groups = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            Group csGroup = null;
            int totalGroupAllowed = 0;

            groupGuids.ForEach(groupGuid =>
            {
                // Groups without patch management permission and the unclassified group, checked
                // ordinally, are skipped.
                if (!groupGuid.Equals(GroupsHelper.UnClassifiedGroupID) && PermissionsHelper.IsUserAllowedToManagePM(groupGuid))
                {
                    totalGroupAllowed++;
                    csGroup = groups.FindGroup(groupGuid);

                    if (null != csGroup)
                    {
                        csGroup.SetActionForPatch(new PatchApproval
                        {
                            Action = ApprovalAction.Ignore,
                            PatchDate = patchDate,
                            PatchTitle = patchTitle
                        });

                    }
                }

            });

            // Throws only when no group was allowed; otherwise the changes on the allowed groups
            // are saved.
            if (totalGroupAllowed == 0 && groupGuids.Count > 0)
            {
                throw new UIInternalException("AccessDenied");
            }
            else
            {
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups = groups;
            }
        }

        /// <summary>
        /// Records an approve action for one patch, given by title and date, on each allowed group,
        /// or on all groups when none are given; patchDigest is not used in the body.
        /// </summary>
        public static void ApprovePatchUpdateForGroups(string patchDigest, string patchTitle, DateTime patchDate, List<string> groupGuids)
        {
            if(null == groupGuids || groupGuids.Count == 0)
            {
                // no group given, so all groups are impacted
                groupGuids = GroupsHelper.GetAllGroupGuids();
            }

            CSGroups groups = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            Group csGroup = null;
            int totalGroupAllowed = 0;

            groupGuids.ForEach(groupGuid =>
                {
                    // Looked up first, unlike the ignore methods, so here only groups that exist
                    // and are allowed add to the count.
                    csGroup = groups.FindGroup(groupGuid);

                    // For example two GUIDs where one is unknown and the other is allowed give a
                    // count of 1, so the change is saved.
                    if (null != csGroup && !groupGuid.Equals(GroupsHelper.UnClassifiedGroupID) && PermissionsHelper.IsUserAllowedToManagePM(groupGuid))
                    {
                        totalGroupAllowed++;
                        csGroup.SetActionForPatch(new PatchApproval
                        {
                            Action = ApprovalAction.Approve,
                            PatchDate = patchDate,
                            PatchTitle = patchTitle
                        });
                    }

                });

            // Throws only when no group was both found and allowed.
            if (totalGroupAllowed == 0 && groupGuids.Count > 0)
            {
                throw new UIInternalException("AccessDenied");
            }
            else
            {
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups = groups;
            }
        }
        /// <summary>
        /// Records an approve action for each given patch on each found and allowed group, or on
        /// all groups when none are given, then saves and clears the patch management cache.
        /// </summary>
        public static void ApprovePatchUpdatesForGroups(List<string> encodedPids, List<string> groupGuids)
        {
            if (null == groupGuids || groupGuids.Count == 0)
            {
                // no group given, so all groups are impacted
                groupGuids = GroupsHelper.GetAllGroupGuids();
            }

            CSGroups groups = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;
            Group csGroup = null;
            int totalGroupAllowed = 0;

            groupGuids.ForEach(groupGuid =>
            {
                csGroup = groups.FindGroup(groupGuid);
                // A group counts as allowed only when it exists, is not unclassified and the user
                // may manage patch management on it.
                if (null != csGroup && !groupGuid.Equals(GroupsHelper.UnClassifiedGroupID) && PermissionsHelper.IsUserAllowedToManagePM(groupGuid))
                {
                    totalGroupAllowed++;
                    encodedPids.ForEach(encodedPid =>
                    {
                        // Each patch is fetched again per group, with en as the language, to take
                        // its date and title.
                        PatchUpdateTableRowModel pRow = PatchManagementDashboardHelper.GetPatchById(encodedPid, "en");
                        csGroup.SetActionForPatch(new PatchApproval
                        {
                            Action = ApprovalAction.Approve,
                            PatchDate = pRow.Date,
                            PatchTitle = pRow.Title
                        });
                    });
                }
            });

            if (totalGroupAllowed == 0 && groupGuids.Count > 0)
            {
                throw new UIInternalException("AccessDenied");
            }
            else
            {
                RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups = groups;
                PatchManagementDashboardHelper.ClearPatchMgmtCache();
            }
        }

        /// <summary>
        /// Maps the UI service enum to the configuration Service; every value other than AntiVirus,
        /// PatchManagement and EndPointControl maps to AssetTracking.
        /// </summary>
        public static Service ConvertToCSSvcType(ServiceTypeModel csScv)
        {
            switch (csScv)
            {
                case ServiceTypeModel.AntiVirus:
                    return Service.AntiVirus;
                case ServiceTypeModel.PatchManagement:
                    return Service.PatchManagement;
                case ServiceTypeModel.EndPointControl:
                    return Service.EndPointControl;
                default:
                    return Service.AssetTracking;
            }
        }

        /// <summary>
        /// Returns the GUIDs the device's group selection starts from: the parent of the device's
        /// current group first, followed by those of the parent's child groups that the filter
        /// below keeps.
        /// </summary>
        public static List<string> GetGroupParentsGuids(string deviceName)
        {
            List<string> tempChildrenGuids = new List<string>();

            // The device's current group comes from its device info, looked up by name.
            String currentGroupGuid = DevicesHelper.GetDeviceInfo(deviceName).GroupGuid;

            // get current group parent
            CSGroups allGrps = RemoteConfiguration.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).CSGroups;

            //getting parent of current group guid 
            Group parentGroup = allGrps.GetGroupParent(currentGroupGuid);                

             // adding guid of parent, we want to select it
            tempChildrenGuids.Add(parentGroup.Guid);

            // add to this list the parent's child groups, leaving out the direct siblings of the current group
            tempChildrenGuids.AddRange(allGrps.GetChildGroups(parentGroup.Guid).Where(
                    g => !(g.ParentGuid == parentGroup.Guid && g.Guid != currentGroupGuid)).Select(g => g.Guid).ToList());

            // The parent GUID is always first in the list, followed by the kept child GUIDs.
            return tempChildrenGuids;
        }

        /// <summary>
        /// Writes an ERROR line under this class's category, adding the exception's text only when
        /// one is given.
        /// </summary>
        private static void LogError(string msg, Exception ex = null)
        {
            if (null == ex)
            {
                Trace.WriteLine(string.Format("ERROR: {0}", msg), CATEGORY);
                return;
            }

            Trace.WriteLine(string.Format("ERROR: {0} - {1}", msg, ex), CATEGORY);
        }

        /// <summary>
        /// Writes an Info line under this class's category.
        /// </summary>
        private static void LogInfo(string msg)
        {
            Trace.WriteLine(string.Format("Info: {0}", msg), CATEGORY);
        }
    }
}
