using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using LANDETRO.SEP.Core.ConfigurationService.Base.Store;
using LANDETRO.SEP.Core.ConfigurationService.Business;
using LANDETRO.SEP.Core.ConfigurationService.Telemetry;
using LANDETRO.SEP.Provisioning.Base;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.WCF.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace LANDETRO.SEP.Core.ConfigurationService
{
    public partial class ConfigurationManager : SEPDuplexBase<IEventCallback>, IConfigurationManager
    {
        #region Private Methods - Groups

        /// <summary>
        /// Example structure of a default group policy relation:
        /// • Network
        ///     – Computers
        ///        • Servers [custom group]
        ///           Critical Updates (approve selected)
        ///       • Laptops [custom group]
        ///           Critical Updates (approve selected)
        ///       • Unclassified devices
        ///        – {Tenant}’s Network
        ///                             All Updates (approve all)
        /// </summary>
        /// <param name="policy"></param>
        /// <param name="serversGrpGuid"></param>
        /// <param name="workStationsGrpGuid"></param>
        /// <param name="laptopsGrpGuid"></param>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        public List<GroupPolicyRelation> GetDefaultGroupPolicyRelations(Policy policy, string serversGrpGuid, string workStationsGrpGuid, string laptopsGrpGuid, string tenantName, bool svcEnabledByDefault = false)
        {
            // The list always holds five relations, in this order: discovered, network root,
            // servers, workstations, laptops. Only the network root relation carries the given
            // policy. The three custom groups sit under ROOT_GRP_GUID and inherit from it.
            GroupPolicyRelation[] ret = new GroupPolicyRelation[]
            {
                GetDefaultDiscoveredGrpPolicyRel(policy.ServiceType),
                GetDefaultNetworkGrpPolicyRel(policy, svcEnabledByDefault, tenantName),
                new GroupPolicyRelation { Group = new Group { DisplayName = "Servers", Description = "Servers group",  Guid= serversGrpGuid,   Notes = "", ParentGuid = Group.ROOT_GRP_GUID }, Inherited = true, Enabled = svcEnabledByDefault, ServiceType = policy.ServiceType },
                new GroupPolicyRelation { Group = new Group { DisplayName = "Workstations", Description = "Workstations group", Guid = workStationsGrpGuid, Notes = "", ParentGuid = Group.ROOT_GRP_GUID }, Inherited = true, Enabled = svcEnabledByDefault, ServiceType = policy.ServiceType },
                new GroupPolicyRelation { Group = new Group { DisplayName = "Laptops", Description = "Laptops group",       Guid = laptopsGrpGuid,       Notes = "", ParentGuid = Group.ROOT_GRP_GUID }, Inherited = true, Enabled = svcEnabledByDefault, ServiceType = policy.ServiceType }
            };

            return ret.ToList();
        }

        /// <summary>
        /// returns a policy relation that indicates that new devices will not be managed automatically by manual deployment services.
        /// </summary>
        /// <returns></returns>
        private GroupPolicyRelation GetDefaultDiscoveredGrpPolicyRel(Service svcType)
        {
            // The discovered group's relation is always disabled and never inherited, whatever the
            // policy's enabled default is, so new devices are not picked up automatically.
            GroupPolicyRelation ret = new GroupPolicyRelation
            {
                Group = new Group { DisplayName = "Discovered Devices", Description = "A list of devices discovered in your network", Guid = Group.UNCLASSIFIED_GRP_GUID, Notes = "", ParentGuid = Group.MASTER_GUID },
                Inherited = false,
                Enabled = false,
                ServiceType = svcType
            };

            return ret;
        }

        private GroupPolicyRelation GetDefaultNetworkGrpPolicyRel(Policy policy, bool svcEnabledByDefault, string tenantName)
        {
            // The root group's display name is built from the tenant name. For example, tenant
            // "Acme" gives "Acme Network". It shares its ParentGuid with the discovered group.
            GroupPolicyRelation ret =
                new GroupPolicyRelation {Group = new Group {DisplayName = tenantName + " Network",
                                                      Description = string.Empty,
                                                      Guid = Group.ROOT_GRP_GUID,
                                                      Notes = "", ParentGuid = Group.MASTER_GUID },
                                    Inherited = false,
                                    Enabled = svcEnabledByDefault,
                                    ServiceType = policy.ServiceType,
                Policies = new List<Policy> { policy }
                };

            return ret;
        }

        #endregion Private Methods - Groups

        #region Private Methods

        #region Tenant Configuration

        /// <summary>Sets the admin group of a specific tenant</summary>
        /// <param name="tenantName">the tenant name</param>
        /// <param name="groupName">the new admin group name</param>
        private void SetAdminGroup(string tenantName, string groupName)
        {
            Logger.Info(">> SetAdminGroup", TraceCategory);

            if (string.IsNullOrEmpty(tenantName))
            {
                Logger.Warn("SetAdminGroup: tenantName must not be null or empty", TraceCategory);
                return;
            }

            TenantConfig tc;
            try
            {
                // Tenant names are matched without regard to case, so "Acme" and "ACME" refer to
                // the same config. Any exception during the lookup is logged, and the method
                // returns without saving.
                tc = TenantConfigs.FirstOrDefault(tc1 => tc1.TenantName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase));
            }
            catch (Exception ex)
            {
                Logger.Error("SetAdminGroup: {0}", TraceCategory, ex.ToString());
                return;
            }
            // An unknown tenant gets a new config that holds only the admin group. A known tenant
            // keeps its other settings and has just the admin group replaced.
            if (tc == null)
            {
                tc = new TenantConfig(tenantName, groupName);
                TenantConfigs.Add(tc);
            }
            else
            {
                tc.AdminGroup = groupName;
            }

            // Every change is persisted at once, so the stored XML always matches TenantConfigs
            // after a successful call.
            SaveXml();
            Logger.Info("<< SetAdminGroup", TraceCategory);
        }

        private static string GetLocalDBConnectionString(string tenantName, DatabaseType databaseType)
        {
            // The {0} placeholder takes the attached file path. The type name and the tenant name
            // together form the file name: for example, PATCHING with tenant "Acme" gives
            // |DataDirectory|\PATCHING.Acme.mdf. Each tenant therefore gets one file per database
            // type.
            string conToReturn = @"Data Source=(LocalDb)\LANDETROAlraDex; Integrated Security=Yes; AttachDbFilename={0};";
            switch (databaseType)
            {
                case DatabaseType.COMMON:
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.COMMON + '.' + tenantName + ".mdf");
                    break;

                case DatabaseType.Configuration:
                    // Only the configuration database turns on MultipleActiveResultSets. The base
                    // string ends in ';', so the appended key stays a valid separate entry.
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.Configuration + '.' + tenantName + ".mdf") + "MultipleActiveResultSets=true;";
                    break;

                case DatabaseType.PatchManagement:
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.PatchManagement + '.' + tenantName + ".mdf");
                    break;

                case DatabaseType.Reporting:
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.Reporting + '.' + tenantName + ".mdf");
                    break;
                case DatabaseType.REMOTECONTROL:
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.REMOTECONTROL + '.' + tenantName + ".mdf");
                    break;
                case DatabaseType.LOGGING:
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.LOGGING + '.' + tenantName + ".mdf");
                    break;
                case DatabaseType.DPMANAGER:
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.DPMANAGER + '.' + tenantName + ".mdf");
                    break;
                case DatabaseType.IDENTITY:
                    conToReturn = string.Format(conToReturn, @"|DataDirectory|\" + DatabaseType.IDENTITY + '.' + tenantName + ".mdf");
                    break;
                // An unlisted database type yields an empty string rather than an exception.
                default: conToReturn = string.Empty;
                    break;
            }
            return conToReturn;
        }

        /// <summary>
        /// Sets the connection string for a given tenant
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="isEmbedded"></param>
        /// <param name="databaseConfig"></param>
        private void SetDatabaseConfiguration(string tenantName, bool isEmbedded, List<DatabaseConfig> databaseConfig)
        {
            Logger.Info("SetDatabaseConfiguration: >>", TraceCategory);
            if (string.IsNullOrEmpty(tenantName))
            {
                Logger.Warn("SetDatabaseConfiguration: tenantName must not be null or empty", TraceCategory);
                return;
            }
            //findings existing tenant in configs
            TenantConfig tc = null;
            // In embedded mode any databaseConfig passed in is discarded. It is replaced with
            // LocalDB entries for all eight database types, each built from the tenant name.
            if (isEmbedded == true)
            {
                databaseConfig = new List<DatabaseConfig>();
                databaseConfig.Add(new SqlConfig(DatabaseType.COMMON,         GetLocalDBConnectionString(tenantName, DatabaseType.COMMON), isEmbedded));
                databaseConfig.Add(new SqlConfig(DatabaseType.PatchManagement,       GetLocalDBConnectionString(tenantName, DatabaseType.PatchManagement), isEmbedded));
                databaseConfig.Add(new SqlConfig(DatabaseType.Configuration,  GetLocalDBConnectionString(tenantName, DatabaseType.Configuration), isEmbedded));
                databaseConfig.Add(new SqlConfig(DatabaseType.IDENTITY,       GetLocalDBConnectionString(tenantName, DatabaseType.IDENTITY), isEmbedded));
                databaseConfig.Add(new SqlConfig(DatabaseType.REMOTECONTROL,  GetLocalDBConnectionString(tenantName, DatabaseType.REMOTECONTROL), isEmbedded));
                databaseConfig.Add(new SqlConfig(DatabaseType.Reporting,      GetLocalDBConnectionString(tenantName, DatabaseType.Reporting), isEmbedded));
                databaseConfig.Add(new SqlConfig(DatabaseType.LOGGING,        GetLocalDBConnectionString(tenantName, DatabaseType.LOGGING), isEmbedded));
                databaseConfig.Add(new SqlConfig(DatabaseType.DPMANAGER,      GetLocalDBConnectionString(tenantName, DatabaseType.DPMANAGER), isEmbedded));
            }
            try
            {
                tc = TenantConfigs.FirstOrDefault(tconfig => tconfig.TenantName.Equals(tenantName, StringComparison.InvariantCultureIgnoreCase));
            }
            catch (Exception ex)
            {
                Logger.Error("SetDatabaseConfiguration: Failed with [{0}]", TraceCategory, ex.ToString());
                return;
            }
            // For an existing tenant the whole database list is replaced, not merged. Types
            // missing from the new list are dropped.
            if (tc == null)
            {
                tc = new TenantConfig(tenantName, databaseConfig);
                TenantConfigs.Add(tc);
            }
            else
                tc.DatabaseConfigurations = databaseConfig;
            SaveXml();
            Logger.Info("SetDatabaseConfiguration: <<", TraceCategory);
        }

        #endregion Tenant Configuration

        /// <summary>
        /// Tries to create a new connection instance.
        /// </summary>
        /// <typeparam name="T">pleas return a type that is derived from EntitiesBase</typeparam>
        /// <param name="tenantName"></param>
        /// <returns>A new instance to the desired connection. null if failed.</returns>
        protected virtual T GetNewConnection<T>(string tenantName)
        {
            string cs = GetConnectionString(tenantName, DatabaseType.Configuration);
            // A tenant with no configuration connection string raises ENTITY_NOT_FOUND instead of
            // returning null, despite the summary above.
            if (string.IsNullOrEmpty(cs))
            {
                Logger.Warn("GetNewConnection: Could not create/retrieve CS context for tenant [{0}] since no configuration is available", TraceCategory, tenantName);
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.ENTITY_NOT_FOUND));
            }
            // T must have a public constructor that takes a single connection string argument, or
            // Activator throws at runtime.
            return (T)Activator.CreateInstance(typeof(T), cs);
        }

        private List<IEventCallback> GetAuthorizedSubscribersForTenant(string tenantName)
        {
            if (string.IsNullOrEmpty(tenantName))
            {
                return new List<IEventCallback>();
            }
            // Subscribers whose tenant is empty receive events for every tenant. All other
            // subscribers receive only events for their own tenant, matched without regard to
            // case.
            var authorizedSubscribers = this.ActiveSubscribers.Where(css =>
            {
                var isClientEmptyTenant = string.IsNullOrEmpty(css.TenantName());
                var isClientSameTenant = tenantName.Equals(css.TenantName(),
                    StringComparison.InvariantCultureIgnoreCase);
                return isClientEmptyTenant || isClientSameTenant;
            }).ToList();
            return authorizedSubscribers;
        }
        #endregion Private Methods

        #region Public Methods

        #region Tenant Configuration

        public void InitializeTenantConfiguration(string tenantName)
        {
            Logger.Info(">> InitializeTenantConfiguration", TraceCategory);

            // Settings are loaded for the tenant before anyone is notified. Every active
            // subscriber is then told, whatever tenant it belongs to.
            GetSettingsForTenant(tenantName);

            this.ActiveSubscribers.ForEach(s =>
            {
                s.OnTenantConfigurationInitialized(tenantName);
            });

            Logger.Info("<< InitializeTenantConfiguration", TraceCategory);
        }

        #endregion Tenant Configuration

        #region Groups

        /// <summary>
        /// Get a list of group objects according to ContactInfo object set by SetIdentityContext().
        /// If the client is a member of "System" groups will be retrieved for all tenants.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, CSGroups> GetGroups()
        {
            // Keys are compared without regard to case. If tenant names differing only in case
            // came back, Add would throw, and the catch would turn that into
            // FAILED_TO_RETRIEVE_GROUPS.
            var csgroups = new Dictionary<string, CSGroups>(StringComparer.InvariantCultureIgnoreCase);
            try
            {
                if (IsSystem)
                {
                    Logger.Info("GetGroups: Caller is [SYSTEM], returning groups for all tenants", TraceCategory);
                    using (var provClient = new SEPClient<IProvisioning, SEPFormsInspector>(LANDETRO.Common.WCF.Base.Authentication.User))
                    {
                        // A system caller gets the groups of every provisioned tenant. A failure
                        // on any one tenant fails the whole call.
                        var tenantNames = provClient.Client.GetTenantNames();
                        foreach(var tenantName in tenantNames)
                        {
                            var sendCSGroups = GetGroupsForTenant(tenantName);
                            csgroups.Add(tenantName, sendCSGroups);
                        }
                    }
                    return csgroups;
                }
                else
                {
                    var tenant = GetTenantNameFromIdentity();
                    var sendCSGroups = GetGroupsForTenant(tenant);
                    // The key is the TenantName set on the returned object, which matches the name
                    // passed to GetGroupsForTenant.
                    csgroups.Add(sendCSGroups.TenantName, sendCSGroups);
                    return csgroups;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("GetGroups: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LoadGroupFailure));
            }
        }

        /// <summary>
        /// The method extracts groups from a CSGroups object and saves them.
        /// Only groups of the caller tenant will be saved, other information in the CSGroups object, such as TenantName, will be discarded
        /// </summary>
        /// <param name="groups"></param>
        public void SetGroups(CSGroups groups)
        {
            // This check runs outside the try block, so callers receive
            // METHOD_NOT_SUPPORTED_FOR_SEP_SERVICE rather than a generic update failure.
            if (Thread.CurrentPrincipal.IsInRole("System"))  // Set groups is not relevant to SEP service itself
            {
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.METHOD_NOT_SUPPORTED_FOR_SEP_SERVICE));
            }
            try
            {
                // The tenant always comes from the caller's identity. Any tenant name carried
                // inside groups is ignored.
                string tenant = GetTenantNameFromIdentity();
                SetGroupsForTenant(tenant, groups);
            }
            catch (Exception e)
            {
                Logger.Error("SetGroups: {0}", TraceCategory, e.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.FAILED_TO_UPDATE_ENTITY));
            }
        }

        /// <summary>
        /// Get a list of group objects of a specific tenant. The method will throw a FaultException if the client is not a member of the tenant.
        /// </summary>
        /// <param name="tenantName"></param>
        /// <returns></returns>
        public CSGroups GetGroupsForTenant(string tenantName)
        {
            // The access check runs outside the try block, so an access-denied fault reaches the
            // caller instead of being replaced by FAILED_TO_RETRIEVE_GROUPS.
            ThrowIfAccessDenied(tenantName);
            Logger.Info(">> GetGroupsForTenant: Loading groups for tenant {0}",
                TraceCategory, tenantName);
            try
            {
                CSGroups csGroups;
                using (var groupsConn = GetNewConnection<Groups>(tenantName))
                {
                    csGroups = new CSGroups(groupsConn.GroupsList) { TenantName = tenantName };
                    // The groups are prepared while the connection is still open, in case doing so
                    // needs data from it.
                    csGroups.Groups.ForEach(g => g.PrepareForConsumption(tenantName));
                }
                Logger.Info("<< GetGroupsForTenant", TraceCategory);
                return csGroups;
            }
            catch (Exception ex)
            {
                Logger.Error("GetGroupsForTenant: {0}", TraceCategory, ex.ToString());
                throw new FaultException<SEPConfigurationException>(new SEPConfigurationException(SEPConfigurationErrorType.LoadGroupFailure));
            }
        }

        #endregion Groups

        #region Facade methods

        #region Groups

        /// <summary>
        /// if the group contains child devices, they will be moved to the 'unclassified' group.
        /// if the group contains child groups, they will be removed recursivly.
        /// 
        /// If the group has any assigned roles, when it is deleted the roles will be updated:
        /// - roles of the policies in this group - assignments will be transfered to the default policies of those policies roles.
        /// - Admin role (CURRENTLY DISABLED) - assignments will be transfered to other groups the administrators are members of.
        /// - other role - assignments will be transfered to the parent group the role is assigned to.
        /// </summary>
        /// <param name="tenantName"></param>
        /// <param name="group"></param>
        /// <param name="groupsConn"></param>
        protected void DeleteGroup(string tenantName, Group group, Groups groupsConn)
        {
            // Child devices are reparented before child groups are deleted, and each recursive
            // call does the same for its own children. Devices at every depth therefore end up in
            // the unclassified group rather than under a group that is about to be removed. Any
            // exception is logged and rethrown unchanged, so a failure part way through leaves the
            // earlier steps applied.
            try
            {
                using (var policiesConn = GetNewConnection<Policies>(tenantName))
                {
                    // handle assignments for this group being removed
                    Policy[] policies = 
                        policiesConn.GetPoliciesForGroup(group.Guid, true);   // Gets all policies' roles which are assigned to the group

                    // Update group aassignments in default policies
                    Policy[] defaultPolicies =
                        policiesConn.GetPoliciesForGroup(group.Guid, false);  // Gets default policies

                    // Identify those related groups that the policy is assigned to. We need to know which policies
                    // are relevant to the deleted group.
                    List<GroupPolicyRelation> relatedGroups =
                        policiesConn.GetRelationsForGroup(group.Guid).ToList();


                    // Role assignments are moved while the policies and relations read above still
                    // exist. The relations are deleted further down, so this step must stay ahead
                    // of those deletes or it would find nothing to reassign.
                    this.UpdateRoleAssignmentsBeforeGroupDelete(tenantName, group, policies, defaultPolicies, relatedGroups);

                    // Both child lists are read before anything is removed. The same arrays are
                    // later used for the update, the recursion and the change notifications.
                    Device[] childDevs = groupsConn.GetChildDevices(group.Guid);
                    Group[] childGroups = groupsConn.GetChildGroups(group.Guid);

                    // move child devices to the 'unclassified' group
                    foreach (Device dev in childDevs)
                    {
                        dev.ParentGuid = Group.UNCLASSIFIED_GRP_GUID;
                    }

                    // Every child device is written back in one UpdateDevices call, on a separate
                    // connection opened only for this step. An empty childDevs array still goes
                    // through the call.
                    using (var devConn = GetNewConnection<Devices>(tenantName))
                    {
                        devConn.UpdateDevices(childDevs);
                    }

                    // delete child groups
                    foreach (Group g in childGroups)
                        DeleteGroup(tenantName, g, groupsConn);

                    // Relations are removed only after the child groups are handled. Each child's
                    // recursive call has already removed its own relations by this point.
                    foreach (GroupPolicyRelation gpr in relatedGroups)
                    {
                        policiesConn.DeleteRelation(gpr);
                    }
                    // Patch approvals are cleared before the group itself is removed, so no
                    // approval is left pointing at a missing group.
                    groupsConn.RemovePatchApprovalsForGroup(group);

                    // remove group
                    groupsConn.RemoveGroup(group);


                    // Notifications go out only after every removal has succeeded, because an
                    // exception before this point skips them. Only the direct child groups are
                    // reported here; deeper levels report their own children from within the
                    // recursion.
                    RaiseOnDevicesModified(tenantName, childDevs);
                    RaiseOnGroupsRemoved(tenantName, childGroups);
                }
            }
            catch (Exception e)
            {
                Logger.Error("DeleteGroup: {0}", TraceCategory, e.ToString());
                throw;
            }
        }

        #endregion Groups

        #endregion Facade methods
        #endregion Public Methods
    }

}
