/*
 * Upgrades configuration data held in a CsDbContext so that it includes the endpoint control
 * service. IsConfigurationUpgraded decides whether this is needed. UpgradeConfiguration then runs
 * three steps in order: it builds one endpoint control group policy relation per group and saves
 * them tenant by tenant, adds a refresh-groups permission to roles that are not viewers, and gives
 * every device a running status for the service. The relations built by
 * CreatetGroupPolicyRelationsForService pass through AddGroupAndSetPolicySettings, which
 * alternates SetupPoliciesForGroup, GetPoliciesForTenant, SetPoliciesForTenant and SaveChanges.
 * DefaultTenant is set while the relations are built and is reused for groups that have no tenant
 * name.
 */
namespace LANDETRO.SEP.Core.ConfigurationService.Dal.ConfigurationUpgrade
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;

    using LANDETRO.SEP.Core.ConfigurationService.Base;
    using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
    using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
    using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;

    /// <summary>
    ///     Upgrades the configuration service data to a new version
    /// </summary>
    public class ConfigurationUpgraderFromVersionOnePointXToVersionTwo
    {
        // --
        // Constants
        #region Constants

        /// <summary>
        ///     Traces will fall under this category
        /// </summary>
        protected const string TraceCategory = "ConfigurationUpgraderFromVersionOnePointXToVersionTwo";

        #endregion

        // --
        // Structures
        #region Structures

        /// <summary>
        ///     Database context
        /// </summary>
        protected CsDbContext _databaseContext;

        #endregion

        // *
        // Constructors
        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="databaseContext">
        ///     Database Context
        /// </param>
        public ConfigurationUpgraderFromVersionOnePointXToVersionTwo(CsDbContext databaseContext)
        {
            // This one context is shared by every method of the upgrader and is not disposed here,
            // so its tracked entities and pending changes belong to the caller.
            _databaseContext = databaseContext;
        }

        #endregion

        // --
        // Properties
        #region Properties

        /// <summary>
        /// Gets or sets the default tenant.
        /// </summary>
        /// <value>
        /// The default tenant.
        /// </value>
        private string DefaultTenant { get; set; }

        #endregion

        // --
        // Methods
        #region Methods

        #region IsConfigurationUpgraded

        /// <summary>
        /// Checks if the configuration is up-to-date
        /// </summary>
        /// <returns>boolean</returns>
        public virtual bool IsConfigurationUpgraded()
        {
            // The whole policy table is loaded into memory, and the service type check below runs
            // on that list rather than in the database.
            var policies = _databaseContext.Policies.ToList();
            // For example, a database holding two policies of other service types gives false, so
            // an upgrade is needed, while an empty policy table gives true.
            var endpointPolicy =
                policies.FirstOrDefault(p => p.ServiceType == Service.EndPointControl);

            // no policies indicates a fresh installation,
            // an endpoint protection policy indicates an upgraded configuration
            return policies.Count == 0 || endpointPolicy != null;
        }

        #endregion

        #region UpgradeConfiguration

        /// <summary>
        /// Upgrades the database
        /// </summary>
        public void UpgradeConfiguration()
        {
            // Only this first step calls SaveChanges, inside AddGroupAndSetPolicySettings. The
            // role and device changes made after it stay pending in the context until the caller
            // saves it.
            UpgradeGroupPolicyRelations(Service.EndPointControl);
            UpgradeRolesAndPermissions();
            UpgradeDevices(Service.EndPointControl);
        }

        #endregion


        /// <summary>
        /// Updates the roles and permissions
        /// </summary>
        private void UpgradeRolesAndPermissions()
        {
            // add the new grant operations that is applicable to endpoint protection
            // if a role has no permission of this type, it will be skipped
            IQueryable<Role> roles = _databaseContext.Roles.Include(r => r.Permissions);
            // Permissions are included in the query, so the SingleOrDefault check below runs on
            // each role's loaded collection and does not query per role.
            foreach (Role role in roles)
            {
                // Viewer roles never receive the new operation permission.
                if (role.RoleType != RoleType.Viewer)
                {
                    // get permission with operation "Refresh groups"
                    OperationsPermission refreshPermissionForEP = role.Permissions.SingleOrDefault(p =>
                        {
                            // Permissions of other kinds are not operation permissions, so the
                            // cast gives null and they are filtered out.
                            var operationPermission = p as OperationsPermission;
                            if (operationPermission == null)
                            {
                                return false;
                            }

                            // SingleOrDefault throws if a role already holds more than one
                            // RefreshGroupEndpoint permission, so the upgrade expects at most one
                            // per role.
                            return operationPermission.PermissionType == OperationsPermissionType.RefreshGroupEndpoint;
                        }) as OperationsPermission;

                    // The permission is created only when it is missing, so running this step a
                    // second time adds nothing to roles that already have it.
                    if (refreshPermissionForEP == null)
                    {
                        // create the permission if it doesn't already exist.
                        OperationsPermission opPermForRefreshGroupEndpoint =
                            new OperationsPermission
                                {
                                    TenantName = role.TenantName,
                                    PermissionType = OperationsPermissionType.RefreshGroupEndpoint,
                                    Guid = Guid.NewGuid().ToString()
                                };
                        // The new permission takes the role's tenant and a fresh guid. It becomes
                        // part of the role only through AddPermission and is not saved here.
                        role.AddPermission(opPermForRefreshGroupEndpoint);
                    }
                }
            }
        }


        /// <summary>
        /// Updates the group policy relations.
        /// </summary>
        /// <param name="service">The service type.</param>
        private void UpgradeGroupPolicyRelations(Service service)
        {
            // obtain all default groups, from all tenants
            List<Group> groups = _databaseContext.Groups.ToList();

            // The default endpoint control policy is passed and serviceEnabledByDefault is left
            // false, so the root relation and the inherited relations are all created disabled.
            var service2policyRels = CreatetGroupPolicyRelationsForService(
                DefaultPolicyGenerator.DefaultEndPointControlPolicy,
                groups,
                service);

            // Relations are grouped per tenant, and each tenant goes through its own save and
            // reset cycle in AddGroupAndSetPolicySettings.
            foreach (KeyValuePair<string, List<GroupPolicyRelation>> grpPolicyPerTenant in service2policyRels)
            {
                AddGroupAndSetPolicySettings(grpPolicyPerTenant.Value, grpPolicyPerTenant.Key);
            }
        }


        /// <summary>
        /// Updates the device by adding the service statuses
        /// </summary>
        /// <param name="service">The service.</param>
        private void UpgradeDevices(Service service)
        {
            // The devices are loaded into a list before any are changed, so the service status
            // collections can be modified inside the loop.
            foreach (var device in _databaseContext.Devices.ToList())
            {
                var tenant = device.TenantName;

                // The list only ever holds one status. Nothing checks whether the device already
                // has a status for this service, so each call adds another one.
                List<ServiceStatus> serviceStatuses = new List<ServiceStatus>
                                                          {
                                                              new ServiceStatus
                                                                  {
                                                                      // New statuses start enabled and reported as running
                                                                      // for the given service, under the device's own
                                                                      // tenant.
                                                                      Enabled = true,
                                                                      Guid = Guid.NewGuid().ToString(),
                                                                      Service = service,
                                                                      TenantName = tenant,
                                                                      SubagentStatus = AgentStatus.Running
                                                                  }
                                                          };

                // The status is only added to the tracked device's collection, and this method
                // does not save it.
                device.ServiceStatuses.Add(serviceStatuses[0]);

            }
        }

        /// <summary>
        /// Creates policy and group relations for every service
        /// </summary>
        /// <param name="policy">
        /// The endpoint protection default policy
        /// </param>
        /// <param name="groups">
        /// List of default groups
        /// </param>
        /// <param name="service">
        /// A service
        /// </param>
        /// <param name="serviceEnabledByDefault">
        /// A value indicating if the service is enabled by default
        /// </param>
        /// <returns>A list of policy and group relations</returns>
        private Dictionary<string, List<GroupPolicyRelation>> CreatetGroupPolicyRelationsForService(
            Policy policy,
            List<Group> groups,
            Service service,
            bool serviceEnabledByDefault = false)
        {
            // The tenant name is the key, compared with the default case-sensitive string
            // comparer, so "A" and "a" become separate entries.
            Dictionary<string, List<GroupPolicyRelation>> policyRelsPerTenant =
                new Dictionary<string, List<GroupPolicyRelation>>();

            // The root group is the one whose guid is ROOT_GRP_GUID and whose parent is
            // MASTER_GUID, both compared without case. The group list must contain it, or the
            // DisplayName access below throws a NullReferenceException.
            Group rootGroup = groups.FirstOrDefault(
                g => g.Guid.Equals(Group.ROOT_GRP_GUID, StringComparison.InvariantCultureIgnoreCase)
                     && g.ParentGuid.Equals(
                         Group.MASTER_GUID,
                         StringComparison.InvariantCultureIgnoreCase));

            // For example, a root display name of "Sales Network" makes DefaultTenant "Sales".
            this.DefaultTenant = this.ExtractTenantName(rootGroup.DisplayName);

            List<string> tenants =
                groups.Select(g => g.TenantName).Where(t => !string.IsNullOrWhiteSpace(t)).Distinct(StringComparer.InvariantCultureIgnoreCase)
                    .ToList();

            if (tenants.Count == 0)
            {
                tenants.Add(this.DefaultTenant);
            }

            foreach (Group group in groups)
            {
                // Groups with a blank tenant name are assigned to DefaultTenant, both in the
                // relation built here and on the tracked group itself.
                string grpTenant = string.IsNullOrWhiteSpace(group.TenantName) ? this.DefaultTenant : group.TenantName;

                // update tenant name in case  is empty
                if (string.IsNullOrWhiteSpace(group.TenantName))
                {
                    group.TenantName = grpTenant;
                }

                // Starts at null so that a group matching neither special guid falls through to
                // the inherited default below.
                GroupPolicyRelation policyRel = null;

                // apply no policies for unclassified group
                if (group.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The unclassified group gets a disabled, non-inherited relation that carries
                    // no policies.
                    policyRel = new GroupPolicyRelation
                                {
                                    Group = group,
                                    Inherited = false,
                                    Enabled = false,
                                    ServiceType = service,
                                    TenantName = grpTenant
                                };
                }

                // apply default endpoint control policy for root group
                if (group.Guid.Equals(Group.ROOT_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the root relation carries the policy, as a list of exactly one.
                    // AddGroupAndSetPolicySettings relies on that single-item list to re-add it.
                    // Its service type comes from the policy rather than from the service
                    // argument.
                    policyRel = new GroupPolicyRelation
                                {
                                    Group = group,
                                    Inherited = false,
                                    Enabled = serviceEnabledByDefault,
                                    ServiceType = policy.ServiceType,
                                    Policies = new[] { policy }.ToList(),
                                    TenantName = grpTenant
                                };
                }

                // for other groups create a relation based on default values for relation properties
                if (policyRel == null)
                {
                    // Every other group gets an inherited relation with no policies of its own.
                    policyRel = new GroupPolicyRelation()
                                {
                                    Group = group,
                                    Inherited = true,
                                    Enabled = serviceEnabledByDefault,
                                    ServiceType = service,
                                    TenantName = grpTenant
                                };
                }

                // add group policy relations to dictionary pair for later use
                if (!policyRelsPerTenant.ContainsKey(grpTenant))
                {
                    // The list is created the first time a tenant is seen, so every key in the
                    // result maps to at least one relation.
                    policyRelsPerTenant.Add(grpTenant, new List<GroupPolicyRelation>());
                }

                policyRelsPerTenant[grpTenant].Add(policyRel);
            }

            return policyRelsPerTenant;
        }

        /// <summary>
        /// Adds groups and coresponding policies.
        /// </summary>
        /// <param name="grpRelList">
        /// The group policy relations.
        /// </param>
        /// <param name="tenantName">
        /// The tenant name.
        /// </param>
        private void AddGroupAndSetPolicySettings(List<GroupPolicyRelation> grpRelList, string tenantName)
        {
            // get policies before changes;
            CSPolicies policiesBefore = this.GetPoliciesForTenant(tenantName);

            // save new group and policy settings
            grpRelList.ForEach(
                grpRel =>
                    {
                        // Each relation is either added with its group or merged into the stored
                        // relation for the same group and service.
                        SetupPoliciesForGroup(grpRel.Group, grpRel);
                    });
            // Saving here gives the new relations and groups their database identity before the
            // tenant policies are read and written back.
            _databaseContext.SaveChanges();

            // reset database policies
            this.SetPoliciesForTenant(tenantName, policiesBefore);
            // The state written back from the snapshot is saved before the policies are read
            // again, so the second read includes the new relations.
            _databaseContext.SaveChanges();

            // get all policies
            CSPolicies policies = this.GetPoliciesForTenant(tenantName);

            // set all policies again
            grpRelList.ForEach(
                grpRel =>
                    {
                        // Only a relation with exactly one policy qualifies, which is the root
                        // relation built above. Its policy is added only when no policy with that
                        // guid is present yet, so an existing default policy is not added twice.
                        if ((grpRel.Policies.Count == 1) && (policies.FindPolicyByGuid(grpRel.Policies[0].Guid) == null))
                        {
                            policies.AddPolicy(grpRel.Policies[0], grpRel.Group.Guid, grpRel.ServiceType);
                        }
                    });
            // The final SetPoliciesForTenant call below is not followed by a save in this method,
            // so its changes remain pending in the context.
            _databaseContext.SaveChanges();

            // reset database policies again
            this.SetPoliciesForTenant(tenantName, policies);
        }

        /// <summary>
        /// Setup policies for a group.
        /// </summary>
        /// <param name="group">
        /// The group.
        /// </param>
        /// <param name="relation">
        /// The relation.
        /// </param>
        private void SetupPoliciesForGroup(Group group, GroupPolicyRelation relation)
        {
            // A stored relation matches on the group guid, compared without case, together with
            // the service type. This gives at most one relation per group and service.
            GroupPolicyRelation policyRel = _databaseContext.GroupPolicyRelations.FirstOrDefault(
                pga => pga.Group.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase)
                    && pga.ServiceType == relation.ServiceType);

            if (policyRel == null)
            {
                // The relation is added as a whole, together with its policies and its group
                // reference.
                _databaseContext.GroupPolicyRelations.Add(relation);

                // The group is added only when no stored group has the same guid, so existing
                // groups are not inserted a second time.
                if (_databaseContext.Groups.FirstOrDefault(g => g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase))
                    == null)
                {
                    _databaseContext.Groups.Add(group);
                }
            }
            else
            {
                // When a stored relation exists, only Enabled and Inherited are copied over. The
                // policies of the new relation are not applied in this branch.
                if (policyRel.Enabled != relation.Enabled)
                {
                    policyRel.Enabled = relation.Enabled;
                }

                if (policyRel.Inherited != relation.Inherited)
                {
                    policyRel.Inherited = relation.Inherited;
                }
            }
        }

        /// <summary>
        /// Gets the policies for tenant.
        /// </summary>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>A list of policies</returns>
        private CSPolicies GetPoliciesForTenant(string tenantName)
        {
            // All relations and groups are loaded whatever the tenant. The tenant name is only set
            // as a property on the resulting CSPolicies.
            var policies = _databaseContext.GroupPolicyRelations.ToList();
            var groups = _databaseContext.Groups.ToList();

            return new CSPolicies(policies, groups) { TenantName = tenantName };
        }

        /// <summary>
        /// Sets the policies for tenant.
        /// </summary>
        /// <param name="tenantName">
        /// The tenant name.
        /// </param>
        /// <param name="policies">
        /// The set of policies.
        /// </param>
        private void SetPoliciesForTenant(string tenantName, CSPolicies policies)
        {
            // Each relation becomes a pair of its group guid and a copy of its policy list.
            // Because of the copy, the merge below extends the new lists and never the relations'
            // own collections.
            var groupPoliciesList =
                policies.Relations.Select(r => new KeyValuePair<string, List<Policy>>(r.Group.Guid, new List<Policy>(r.Policies)))
                    .ToList();

            var groupPoliciesDic = new Dictionary<string, List<Policy>>();

            #region Merge group policies per guid

            // Relations of the same group for different services are merged into one list. For
            // example, group G holding P1 for service A and P2 for service B ends up as G mapped
            // to P1 and P2.
            foreach (KeyValuePair<string, List<Policy>> gp in groupPoliciesList)
            {
                if (!groupPoliciesDic.ContainsKey(gp.Key))
                {
                    groupPoliciesDic.Add(gp.Key, gp.Value);
                }
                else
                {
                    groupPoliciesDic[gp.Key].AddRange(gp.Value);
                }
            }

            #endregion

            List<KeyValuePair<string, List<Policy>>> newGroupPolicies = new List<KeyValuePair<string, List<Policy>>>();

            List<GroupPolicyRelation> newRelations = new List<GroupPolicyRelation>();
            List<GroupPolicyRelation> existingRelations = new List<GroupPolicyRelation>();

            // obtaining list of policies per group from the database
            List<GroupPolicyRelation> dbGroupsPolicies = _databaseContext.GroupPolicyRelations.ToList();
            List<Group> dbGroups = _databaseContext.Groups.ToList();

            #region Merge group policies with database policies

            foreach (var groupPolicies in groupPoliciesDic)
            {
                // Stored relations are matched on the group guid without case. The query is
                // deferred, so Count and the loop below each run it again over the loaded list.
                IEnumerable<GroupPolicyRelation> groupRelations =
                    dbGroupsPolicies.Where(r => r.Group.Guid.Equals(groupPolicies.Key, StringComparison.InvariantCultureIgnoreCase));

                // obtain group in database
                if (groupRelations.Count() > 0)
                {
                    foreach (GroupPolicyRelation dbRelation in groupRelations)
                    {
                        // For each stored relation, only the group's policies of that relation's
                        // service type that it does not already contain are kept. For example,
                        // with G mapped to P1 (A) and P2 (B), and a stored A relation already
                        // holding P1, the A relation gives nothing and the B relation gives P2.
                        var policiesForService = new List<Policy>(
                            groupPolicies.Value.Where(p => p.ServiceType == dbRelation.ServiceType && !dbRelation.Policies.Contains(p)));

                        // obtain only policies that are for a specific service
                        if (policiesForService.Count > 0)
                        {
                            // Policies collected here take the tenant passed in, replacing
                            // whatever tenant they held before.
                            policiesForService.ForEach(np => { np.TenantName = tenantName; });
                            newGroupPolicies.Add(new KeyValuePair<string, List<Policy>>(groupPolicies.Key, policiesForService));
                        }
                    }
                }
                else
                {
                    // A group with no stored relation keeps all of its merged policies, as long as
                    // there is at least one.
                    if (groupPolicies.Value != null && groupPolicies.Value.Count > 0)
                    {
                        groupPolicies.Value.ForEach(gp => { gp.TenantName = tenantName; });
                        newGroupPolicies.Add(
                            new KeyValuePair<string, List<Policy>>(groupPolicies.Key, new List<Policy>(groupPolicies.Value)));
                    }
                }
            }

            // reset entity changed since these policies are not to be assigned to groups yet.
            foreach (var gp in groupPoliciesDic)
            {
                foreach (var grpPolicies in newGroupPolicies)
                {
                    // Every policy collected in newGroupPolicies ends with EntityChanged false,
                    // however many groups the outer loop visits.
                    grpPolicies.Value.ForEach(np => { np.EntityChanged = false; });
                }
            }

            #endregion

            #region Save any changes

            // The query is deferred, so it is evaluated again for the ToList below and for the
            // loop further down. Contains uses Group's own equality against the groups loaded
            // above.
            var newGroups = policies.Groups.Where(g => !dbGroups.Contains(g));
            ConfigurationServiceEventArgs<Group> groupArg =
                new ConfigurationServiceEventArgs<Group> { Changes = { Added = newGroups.ToList() } };

            // Each added group is prepared for the tenant passed in before role relations are
            // copied to it.
            groupArg.Changes.Added.ForEach(g => { g.PrepareForConsumption(tenantName); });

            ConfigurationServiceEventArgs<GroupRoleRelation> newGrrEvtArgs = new ConfigurationServiceEventArgs<GroupRoleRelation>();
            ConfigurationServiceEventArgs<RoleAssignment> updtRaArgs = new ConfigurationServiceEventArgs<RoleAssignment>();

            foreach (Group newGroup in newGroups)
            {
                // The unclassified group does not take on the role assignments of its parent.
                if (!newGroup.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    // get related role assignments on parent group
                    List<RoleAssignment> parentGroupRoleAssignments = _databaseContext.RoleAssignments
                        .Where(ra => ra.GroupRoleRelations.Any(grr => grr.Group.GroupGuid.Equals(newGroup.ParentGuid, StringComparison.InvariantCultureIgnoreCase)))
                        .ToList();

                    updtRaArgs.Changes.Modified.AddRange(parentGroupRoleAssignments);

                    List<GroupRoleRelation> newGroupsGrr = new List<GroupRoleRelation>();

                    // Each assignment that grants roles on the parent group gets matching
                    // relations for the new group. For example, parent P with roles R1 and R2 in
                    // assignment A gives A two new relations for the new group, each with a fresh
                    // guid.
                    foreach (RoleAssignment ra in parentGroupRoleAssignments)
                    {
                        // The list is reused for each assignment and is emptied first, because its
                        // items were already copied into the assignment and the change set by the
                        // AddRange calls below.
                        newGroupsGrr.Clear();
                        var parentGrr = ra.GroupRoleRelations.Where(grr => grr.Group.GroupGuid.Equals(newGroup.ParentGuid, StringComparison.InvariantCultureIgnoreCase));
                        foreach (
                            var grr in
                                parentGrr)
                        {
                            newGroupsGrr.Add(
                                new GroupRoleRelation() { Guid = Guid.NewGuid().ToString(), Group = new GroupRef(newGroup.Guid), Role = grr.Role });
                        }

                        newGrrEvtArgs.Changes.Added.AddRange(newGroupsGrr);

                        ra.GroupRoleRelations.AddRange(newGroupsGrr);
                    }

                    foreach (RoleAssignment ra in parentGroupRoleAssignments)
                    {
                        // The assignments are synced with the context only after all of them have
                        // their new relations.
                        UpdateRoleAssignment(ra);
                    }
                }
            }

            // Only relations marked as changed are considered. A relation found by guid with a
            // non-zero Id goes to the update list, a relation not found goes to the add list, and
            // a relation found with Id 0 goes to neither.
            foreach (GroupPolicyRelation relation in policies.Relations)
            {
                if (relation.EntityChanged)
                {
                    GroupPolicyRelation existing = _databaseContext.GroupPolicyRelations.FirstOrDefault(r => r.Guid.Equals(relation.Guid, StringComparison.InvariantCultureIgnoreCase));

                    // relation does not exist - setup for adding at a later stage
                    if (existing != null)
                    {
                        // add relation relation if it exists in database
                        if (existing.Id != 0)
                        {
                            existingRelations.Add(relation);
                        }
                    }
                    else
                    {
                        newRelations.Add(relation);
                    }

                    // The flag is cleared so the same relation is not picked up again by a later
                    // pass.
                    relation.EntityChanged = false;
                }
            }


            if (newRelations.Count > 0)
            {
                foreach (var relation in newRelations)
                {
                    // When the group is stored, the navigation is swapped for its key so that
                    // adding the relation does not also add the relation's group object. A
                    // relation whose group is not found keeps its navigation.
                    var group = _databaseContext.Groups.FirstOrDefault(g => relation.Group.Guid.Equals(g.Guid));
                    if (group != null)
                    {
                        relation.Group = null;
                        relation.GroupId = group.Id;
                    }
                }

                _databaseContext.GroupPolicyRelations.AddRange(newRelations);
            }

            if (existingRelations.Count > 0)
            {
                foreach (GroupPolicyRelation relation in existingRelations)
                {
                    // update values of existing relation
                    GroupPolicyRelation existing = _databaseContext.GroupPolicyRelations.SingleOrDefault(r => r.Guid.Equals(relation.Guid, StringComparison.InvariantCultureIgnoreCase));
                    // The stored relation is found again by guid. SingleOrDefault throws if two
                    // stored relations share that guid.
                    if (existing != null)
                    {
                        // Copying the stored Id keeps the key unchanged when the values are copied
                        // onto the stored entity below.
                        relation.Id = existing.Id;
                        // update to new guid value
                        var group = _databaseContext.Groups.SingleOrDefault(g => g.Guid.Equals(relation.Group.Guid, StringComparison.InvariantCultureIgnoreCase));
                        // The group must exist by guid, or group is null here and this line
                        // throws.
                        relation.GroupId = group.Id;
                        relation.Group = group;
                        // SetValues copies only the scalar values, so the policies collection has
                        // to be merged separately below.
                        _databaseContext.Entry(existing).CurrentValues.SetValues(relation);

                        
                        // Only policies not already in the stored relation are appended, so
                        // running this again does not duplicate them.
                        existing.Policies.AddRange(relation.Policies.Where(p => !existing.Policies.Contains(p)));

                        foreach (Policy policy in relation.Policies)
                        {
                            // Each policy is then added or updated on its own through its guid.
                            UpdatePolicy(policy);
                        }
                    }

                }
            }


            #endregion
        }

        /// <summary>
        /// Updates an existing policy.
        /// </summary>
        /// <param name="policy">
        /// The policy.
        /// </param>
        private void UpdatePolicy(Policy policy)
        {
            // The stored policy is matched by guid without case, and when none is found the
            // incoming policy is added as new.
            Policy existingPolicy =
                _databaseContext.Policies.FirstOrDefault(
                    p => p.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase));

            EndPointControlProtectionPolicy epPolicyNew = policy as EndPointControlProtectionPolicy;
            EndPointControlProtectionPolicy epPolicyExisting = existingPolicy as EndPointControlProtectionPolicy;

            if (existingPolicy == null)
            {
                _databaseContext.Policies.Add(policy);
            }
            else
            {
                _databaseContext.UpdateNavigationProperty(existingPolicy, policy);

                // The rule-level update runs only when both the stored and the incoming policy are
                // endpoint control protection policies.
                if (epPolicyNew != null && epPolicyExisting != null)
                {
                    UpdateEndPointProtectionPolicy(epPolicyExisting, epPolicyNew);
                }
            }
        }

        /// <summary>
        /// Update an "Endpoint Control Protection Policy" in the database context.
        /// </summary>
        /// <param name="existing">
        /// The existing endpoint policy.
        /// </param>
        /// <param name="updated">
        /// The updated endpoint policy.
        /// </param>
        private void UpdateEndPointProtectionPolicy(
            EndPointControlProtectionPolicy existing,
            EndPointControlProtectionPolicy updated)
        {
            // update endpoint protection policy rules
            _databaseContext.UpdateComplexNavigationProperty(existing.PolicyRules, updated.PolicyRules, false);

            // update complex navigation properties for policy rules
            updated.PolicyRules.ForEach(
                pr =>
                {
                    // get corresponding policy rule
                    EndPointControlPolicyRule epPolicyRuleInDb =
                        existing.PolicyRules.First(p => p.Guid.Equals(pr.Guid, StringComparison.InvariantCultureIgnoreCase));

                    // The First lookup above throws if an updated rule's guid is not among the
                    // stored rules, so the rule update before it must leave every updated rule
                    // there. Each child collection of the matched stored rule is then updated from
                    // the same collection of the incoming rule, passing the same false flag.
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.PolicyUsers, pr.PolicyUsers, false);
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.PowerUsers, pr.PowerUsers, false);
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.FileTypes, pr.FileTypes, false);
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.ContentTemplates, pr.ContentTemplates, false);
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.BitLockerRestrictedFileTypes, pr.BitLockerRestrictedFileTypes, false);
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.CustomBlacklistedExceptions, pr.CustomBlacklistedExceptions, false);
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.CustomWhitelistedExceptions, pr.CustomWhitelistedExceptions, false);
                    _databaseContext.UpdateComplexNavigationProperty(epPolicyRuleInDb.AlertRecipients, pr.AlertRecipients, false);
                });
        }

        /// <summary>
        /// Updates an existing role assignment.
        /// </summary>
        /// <param name="roleAssignment">
        /// The role assignment.
        /// </param>
        private void UpdateRoleAssignment(RoleAssignment roleAssignment)
        {
            // An assignment that is not stored is skipped silently, and SingleOrDefault throws if
            // two stored assignments share a guid.
            RoleAssignment existing = _databaseContext.RoleAssignments.SingleOrDefault(
                    ra => ra.Guid.Equals(roleAssignment.Guid, StringComparison.InvariantCultureIgnoreCase));

            if (existing == null)
            {
                return;
            }

            _databaseContext.UpdateNavigationProperty(existing, roleAssignment);

            // Relation syncing needs both collections. If either is null, only the navigation
            // update above is applied.
            if (roleAssignment.GroupRoleRelations != null && existing.GroupRoleRelations != null)
            {
                // update existing group role relations - detect update
                existing
                    .GroupRoleRelations.Where(grr => !roleAssignment.GroupRoleRelations.Contains(grr)).ToList()
                    .ForEach(
                        (relation) =>
                        {
                            // ToList takes a copy before the removals, which keeps the collection
                            // from changing while it is being enumerated. Removing the relation
                            // from the DbSet as well deletes it rather than only detaching it from
                            // the assignment.
                            existing.GroupRoleRelations.Remove(relation);
                            _databaseContext.GroupRoleRelations.Remove(relation);
                        });

                // add new group role relations
                foreach (GroupRoleRelation relation in roleAssignment.GroupRoleRelations)
                {
                    // A relation is added only when no equal relation exists. SingleOrDefault
                    // throws if more than one stored relation equals it.
                    if (existing.GroupRoleRelations.SingleOrDefault(grr => grr.Equals(relation))
                        == null && (existing.GroupRoleRelations != null))
                    {
                        // A group reference already held by the assignment is reused for the same
                        // group guid, so the relation does not bring in a second object for that
                        // group.
                        var existingGroup = existing.GroupRoleRelations
                            .Select(grr => grr.Group)
                            .FirstOrDefault(g => g.GroupGuid.Equals(relation.Group.GroupGuid, StringComparison.InvariantCultureIgnoreCase));

                        // The role is resolved from the context by guid, so the relation points at
                        // the stored role when there is one.
                        var role = _databaseContext.Roles
                            .FirstOrDefault(r => r.Guid.Equals(relation.Role.Guid, StringComparison.InvariantCultureIgnoreCase));

                        if (existingGroup != null)
                        {
                            relation.Group = existingGroup;
                        }

                        if (role != null)
                        {
                            relation.Role = role;
                        }
                        existing.GroupRoleRelations.Add(relation);
                    }
                }
            }
        }
        /// <summary>
        /// Extracts the tenant name from a display name.
        /// </summary>
        /// <param name="displayName">displayName</param>
        /// <returns>tenant name</returns>
        private string ExtractTenantName(string displayName)
        {
            // The leading space is part of the searched text, and LastIndexOf with a string
            // argument compares using the current culture.
            string tmpPolicyPrefix = " Network";
            int pos = displayName.LastIndexOf(tmpPolicyPrefix);
            // The match must start after the first character. For example, "Sales Network" gives
            // position 5 and returns "Sales", while "Network" alone or " Network" returns an empty
            // string.
            if (pos > 0)
            {
                // Everything from the last match onward is removed, so "A Network B Network" gives
                // "A Network B".
                return displayName.Remove(pos);
            }

            return string.Empty;
        }

        #endregion
    }
}
