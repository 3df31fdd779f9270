/*
 * Keeps the groups and, for each group and service, a relation holding that group's policies with
 * Inherited and Enabled flags, and edits or resolves these in place. Most methods first find the
 * relation for a group GUID and service through FindGroupPolicyRelation, then change it or create
 * a new relation when none exists. Adding policies needs the group to be in Groups already;
 * SetupPoliciesForGroup is the only method that adds a group. Effective relations are resolved by
 * following Inherited relations up through each group's ParentGuid. Rejected input is mostly
 * logged as a warning and the call returns without changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using LANDETRO.SEP.Core.ConfigurationService.Base.Services;
using LANDETRO.SEP.Core.ConfigurationService.Base.Settings;
using Logger = LANDETRO.Common.Utilities.Logger;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects
{
    [DataContract]
    public class CSPolicies : CSObject
    {
        #region fields

        /// <summary>
        /// Lookups take the first relation for a group GUID and service, so each pair is expected
        /// to have at most one relation.
        /// </summary>
        private List<GroupPolicyRelation> relations;
        /// <summary>
        /// Groups are matched by GUID ignoring case everywhere except the Unclassified check in
        /// GetEffectivePolicies.
        /// </summary>
        private List<Group> groups;
        private const string CAT = "CSPolicies";

        #endregion fields

        #region properties

        [DataMember]
        public List<GroupPolicyRelation> Relations
        {
            // Returns the field as it is; it can be null when the two-argument constructor was
            // given null or when deserialization leaves it unset.
            get => relations;
            set
            {
                // Null is ignored so the current list stays in place.
                if (value == null)
                    return;

                relations = value;
            }
        }

        [DataMember]
        public List<Group> Groups
        {
            get => groups;
            // Only this class can replace the list, and null is ignored.
            private set
            {
                if (value == null)
                    return;

                groups = value;
            }
        }

        #endregion properties

        #region constructors

        public CSPolicies()
        {
            relations = new List<GroupPolicyRelation>();
            groups = new List<Group>();
        }

        public CSPolicies(List<GroupPolicyRelation> relations, List<Group> pGroups)
        {
            // Unlike the property setters, this constructor stores null arguments as they are.
            this.relations = relations;
            this.groups = pGroups;
        }

        #endregion constructors

        #region public methods

        /// <summary>
        /// Checks run in order: null policy, service type, duplicate GUID within this group's
        /// relation for the service, then group existence; the first failure logs a warning and
        /// returns without changes.
        /// </summary>
        public void AddPolicy(Policy policy, string groupGuid, Service forService)
        {
            if (policy == null)
            {
                Logger.Warn("AddPolicy: policy cannot be null", CAT);
                return;
            }

            // Keeps each relation limited to policies of its own service.
            if (policy.ServiceType != forService)
            {
                Logger.Warn("AddPolicy: policy was not of the expected child type", CAT);
                return;
            }

            GroupPolicyRelation relation = FindGroupPolicyRelation(groupGuid, forService);
            // Only this group's relation for the service is searched, and entries with an empty
            // GUID never match, so the same GUID may still exist in other groups or services.
            Policy result = (relation == null) ? null : relation.Policies.FirstOrDefault(p => !String.IsNullOrEmpty(p.Guid) && p.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase));

            if (result != null)
            {
                Logger.Warn("AddPolicy: Policy with GUID {0} already exists!", CAT, policy.Guid);
                return;
            }

            // This group lookup ignores case, like the relation lookup above.
            Group grp = Groups.FirstOrDefault(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
            if (grp == null)
            {
                Logger.Warn("AddPolicy: Group with GUID [{0}] was not found", CAT, groupGuid);
                return;
            }

            // Reusing the relation clears Inherited, because the group now has policies of its
            // own.
            if (relation != null)
            {
                if (relation.Policies == null)
                    relation.Policies = new List<Policy>();
                relation.AddPolicy(policy);
                relation.Inherited = false;
            }
            else
            {
                // A new relation starts enabled and not inherited, holding just this policy.
                GroupPolicyRelation relationship = new GroupPolicyRelation();
                relationship.Inherited = false;
                relationship.Enabled = true;
                relationship.Group = grp;
                relationship.ServiceType = forService;
                relationship.Policies = new List<Policy>() { policy };
                Relations.Add(relationship);
            }

            Logger.Info("AddPolicy: Added policy with GUID {0}", CAT, policy.Guid);
        }

        /// <summary>
        /// Works like AddPolicy for a batch: at most one new relation is created, kept in toAdd and
        /// appended after the loop, and each rejected policy is skipped while the rest go on.
        /// </summary>
        public void AddManyPolicies(IEnumerable<Policy> policies, string groupGuid, Service forService)
        {
            if (policies == null)
            {
                Logger.Warn("AddManyPolicies: policies cannot be null", CAT);
                return;
            }

            GroupPolicyRelation relation = FindGroupPolicyRelation(groupGuid, forService);
            List<GroupPolicyRelation> toAdd = new List<GroupPolicyRelation>();

            foreach (Policy policy in policies)
            {
                // Each element must be non-null, since its ServiceType is read without a check.
                if (policy.ServiceType != forService)
                {
                    Logger.Warn("AddPolicy: policy was not of the expected child type", CAT);
                    continue;
                }

                // When the GUID is already in the relation, that stored policy takes the incoming
                // Id and is then reported as existing.
                Policy existsPolicy = relation == null ? null : relation.Policies.FirstOrDefault(p => !String.IsNullOrEmpty(p.Guid) && p.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (existsPolicy != null)
                {
                    existsPolicy.Id = policy.Id;
                }

                // result is non-null, meaning already present, when the GUID was found above or
                // matches the first policy of a pending relation in toAdd; the lambda returns on
                // the first policy it looks at. Example with no prior relation and the batch A, B,
                // A: A creates the pending relation, B is passed to its AddPolicy, and the second
                // A is found by the lookup above, copies its Id and is logged as existing.
                Policy result = (existsPolicy != null) ? existsPolicy : toAdd.FirstOrDefault(p => { foreach (Policy pol in p.Policies) { if (String.IsNullOrEmpty(pol.Guid)) return false; return pol.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase); } return false; }) == null ? null : policy;

                if (result == null)
                {
                    // The group is looked up again for each policy; a missing group skips only
                    // that policy.
                    Group gr = Groups.FirstOrDefault(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
                    if (gr == null)
                    {
                        Logger.Warn("AddManyPolicies: Group with GUID [{0}] was not found", CAT, groupGuid);
                        continue;
                    }

                    if (relation != null)
                    {
                        relation.AddPolicy(policy);
                        relation.Inherited = false;
                    }
                    else
                    {
                        GroupPolicyRelation relationship = new GroupPolicyRelation();
                        relationship.Inherited = false;
                        relationship.Enabled = true;
                        relationship.Group = gr;
                        relationship.ServiceType = forService;
                        relationship.Policies = new List<Policy>();
                        relationship.Policies.Add(policy);
                        toAdd.Add(relationship);
                        // Pointing relation at the new entry makes later policies join it instead
                        // of creating another, since it is not in Relations until the loop ends.
                        relation = relationship;
                    }

                    Logger.Info("AddManyPolicies: Added policy with GUID {0}", CAT, policy.Guid);
                }
                else
                    Logger.Warn("AddManyPolicies: Policy with GUID {0} already exists!", CAT, policy.Guid);
            }

            //use of AddRange reduces the amount of notifications send out by List when adding many new items
            Relations.AddRange(toAdd);
        }

        /// <summary>
        /// Sets whether a group's relation for the service inherits; a missing relation is created
        /// when the group exists, and turning inheritance on for an existing relation drops its own
        /// policies.
        /// </summary>
        public void InheritPolicies(string groupGuid, bool inherit, Service forService)
        {
            GroupPolicyRelation relation = FindGroupPolicyRelation(groupGuid, forService);
            if (relation == null)
            {
                Group grp = Groups.FirstOrDefault(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
                if (grp == null)
                {
                    Logger.Warn("Group with GUID [{0}] was not found", CAT, groupGuid);
                    return;
                }

                // The new relation gets no Policies list here and its Enabled flag is not set,
                // unlike AddPolicy, which sets it to true.
                GroupPolicyRelation relationship = new GroupPolicyRelation();
                relationship.Inherited = inherit;
                relationship.Group = grp;
                relationship.ServiceType = forService;
                Relations.Add(relationship);
            }
            else
            {
                if (relation.Inherited != inherit)
                    relation.Inherited = inherit;

                //if we inherit, then we should not have any policies of our own
                if (inherit) relation.Policies.Clear();
            }
        }

        /// <summary>
        /// Sets the Enabled flag of a group's relation for the service, creating the relation when
        /// it is missing and the group exists.
        /// </summary>
        public void EnablePolicies(string groupGuid, bool enable, Service forService)
        {
            GroupPolicyRelation relation = FindGroupPolicyRelation(groupGuid, forService);
            if (relation == null)
            {
                Group grp = Groups.FirstOrDefault(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
                if (grp == null)
                {
                    Logger.Warn("Group with GUID [{0}] was not found", CAT, groupGuid);
                    return;
                }

                GroupPolicyRelation relationship = new GroupPolicyRelation();
                // A relation created here inherits, so the group takes its parent's policies until
                // it gets its own.
                relationship.Inherited = true;
                relationship.Group = grp;
                relationship.ServiceType = forService;
                relationship.Enabled = enable;
                Relations.Add(relationship);
            }
            else
            {
                if (relation.Enabled != enable)
                    relation.Enabled = enable;
            }
        }

        /// <summary>
        /// group must be non-null. A new relation gets both flags as given; an existing one only
        /// has its flags updated.
        /// </summary>
        public void SetupPoliciesForGroup(Group group, bool inherit, bool enable, Service forService)
        {
            GroupPolicyRelation relation = FindGroupPolicyRelation(group.Guid, forService);
            if (relation == null)
            {
                GroupPolicyRelation rel = new GroupPolicyRelation();
                rel.Inherited = inherit;
                rel.Group = group;
                rel.ServiceType = forService;
                rel.Enabled = enable;
                Relations.Add(rel);

                // The group is added to Groups only on this path, and only when no group with its
                // GUID is there; when a relation already exists, Groups is left unchanged.
                Group result = Groups.FirstOrDefault(g => g.Guid.Equals(group.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (result == null)
                {
                    Groups.Add(group);
            }
            }
            else
            {
                if (relation.Enabled != enable)
                    relation.Enabled = enable;

                if (relation.Inherited != inherit)
                    relation.Inherited = inherit;
            }
        }

        /// <summary>
        /// Searches every relation of every group and service and returns the first match, so a
        /// GUID used in several relations yields the one found earliest in Relations.
        /// </summary>
        public Policy FindPolicyByGuid(string policyGuid)
        {
            if (string.IsNullOrEmpty(policyGuid))
            {
                Logger.Warn("FindPolicyByGuid: policyGuid must not be null or empty", CAT);
                return null;
            }

            foreach (GroupPolicyRelation relation in Relations)
            {
                foreach (Policy policy in relation.Policies)
                {
                    if (policy.Guid.Equals(policyGuid, StringComparison.InvariantCultureIgnoreCase))
                        return policy;
                }
            }

            return null;
        }

        public void UpdatePolicy(Policy policy, string groupGuid)
        {
            if (policy == null)
            {
                Logger.Warn("UpdatePolicy: policy cannot be null", CAT);
                return;
            }

            // Matches relations of the group for all services, since no service is given; the
            // query is deferred and runs again in the loop below.
            IEnumerable<GroupPolicyRelation> relations = Relations.Where(r => r.Group.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
            if (relations.Count() == 0)
            {
                Logger.Warn("Group with GUID [{0}] was not found or has no assigned policies", CAT, groupGuid);
                return;
            }

            bool found = false;
            foreach (GroupPolicyRelation relation in relations)
            {
                Policy tobeUpdatedPolicy = null;
                // If several policies in a relation share the GUID, the last one is the one
                // replaced.
                foreach (Policy p in relation.Policies)
                {
                    if (!String.IsNullOrEmpty(p.Guid) && p.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase))
                        tobeUpdatedPolicy = p;
                }

                // Removal waits until the inner loop is done because changing a List while a
                // foreach walks it throws InvalidOperationException.
                if (tobeUpdatedPolicy != null)
                {
                    relation.RemovePolicy(tobeUpdatedPolicy);
                    relation.AddPolicy(policy);
                    found = true;
                }
            }

            if (!found)
                Logger.Warn("UpdatePolicy: policy with GUID [{0}] not found", CAT, policy.Guid);
        }

        public void UpdateRelation(GroupPolicyRelation relation)
        {
            if (relation == null)
            {
                Logger.Warn("UpdateRelation: relation cannot be null", CAT);
                return;
            }

            // Relations match by their own GUID ignoring case; an unknown GUID leaves the list
            // unchanged and adds nothing.
            GroupPolicyRelation tbU = (Relations.FirstOrDefault(rel => rel.Guid.Equals(relation.Guid, StringComparison.InvariantCultureIgnoreCase)));

            if (tbU != null)
            {
                // Remove then Add moves the replacement to the end of Relations, which changes
                // which relation FirstOrDefault lookups reach first when duplicates exist.
                Relations.Remove(tbU);
                Relations.Add(relation);
            }
        }

        public void UpdateManyPolicies(IEnumerable<Policy> policies, string groupGuid)
        {
            if (policies == null)
            {
                Logger.Warn("UpdateManyPolicies: policies cannot be null", CAT);
                return;
            }

            foreach (Policy policy in policies)
            {
                // Each policy is updated separately, so null elements are logged and skipped by
                // UpdatePolicy while the rest go on.
                UpdatePolicy(policy, groupGuid);
            }
        }

        public void RemoveRelation(string relationGuid)
        {
            if (string.IsNullOrEmpty(relationGuid))
            {
                Logger.Warn("RemoveRelation: relationGuid must not be null or empty", CAT);
                return;
            }

            // Only the first relation with this GUID is removed; nothing happens when none
            // matches.
            GroupPolicyRelation result = Relations.FirstOrDefault(relation => relation.Guid.Equals(relationGuid, StringComparison.InvariantCultureIgnoreCase));

            if (result != null)
                this.Relations.Remove(result);
        }

        /// <summary>
        /// Each of these four wrappers fixes the service for GetEffectiveRelationForGroup, and
        /// FindEffectiveGroupPolicyRelation chooses among them.
        /// </summary>
        public GroupPolicyRelation GetPatchManagementRelationForGroup(string groupGuid)
        {
            return GetEffectiveRelationForGroup(groupGuid, Service.PatchManagement);
        }

        public GroupPolicyRelation GetAntivirusRelationForGroup(string groupGuid)
        {
            return GetEffectiveRelationForGroup(groupGuid, Service.AntiVirus);
        }

        public GroupPolicyRelation GetAssetTrackingRelationForGroup(string groupGuid)
        {
            return GetEffectiveRelationForGroup(groupGuid, Service.AssetTracking);
        }

        public GroupPolicyRelation GetEndPointControlRelationForGroup(string groupGuid)
        {
            return GetEffectiveRelationForGroup(groupGuid, Service.EndPointControl);
        }

        /// <summary>
        /// Follows Inherited links up through the parent groups. Each step returns a copy of the
        /// parent's relation carrying the child's Enabled flag, so the parent's own relation is left
        /// as it is. A cycle in ParentGuid would recurse until the stack overflows.
        /// </summary>
        private GroupPolicyRelation GetEffectiveRelationForGroup(string groupGuid, Service forService)
        {
            GroupPolicyRelation relation = FindGroupPolicyRelation(groupGuid, forService);

            if (relation == null)
            {
                //should never happen as we always create rows for new groups created in CreateGroups
                Logger.Warn("{0} relation for group with GUID [{1}] was not found", CAT, forService, groupGuid);
                // A missing relation at any level of the walk makes the whole result null.
                return null;
            }

            //simple check to see if the current group inherits.
            if (relation.Inherited)
            {
                Group grp = Groups.FirstOrDefault(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));

                if (grp == null)
                {
                    Logger.Warn("Group with GUID [{0}] was not found", CAT, groupGuid);
                    //should never happen as we always create rows for new groups created in CreateGroups
                    return null;
                }
                // Recurses with the parent's GUID; the copy below is made at every level on the
                // way back, so with grandchild, child and parent the result holds the parent's
                // Policies but the grandchild's Enabled flag.
                GroupPolicyRelation grin = GetEffectiveRelationForGroup(grp.ParentGuid, forService);
                if (grin != null)
                    grin = new GroupPolicyRelation { Id = grin.Id, Guid = grin.Guid, TenantName = grin.TenantName, Group = grin.Group, GroupId = grin.GroupId, ServiceType = grin.ServiceType, Inherited = grin.Inherited, Policies = grin.Policies, Enabled = relation.Enabled };
                return grin;
            }
            return relation;
        }

        public GroupPolicyRelation FindGroupPolicyRelation(string groupGuid, Service forService)
        {
            // Each relation must have a non-null Group; a null groupGuid matches nothing and
            // yields null.
            return Relations.FirstOrDefault(pga => pga.Group.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase) && pga.ServiceType == forService);
        }

        public GroupPolicyRelation FindEffectiveGroupPolicyRelation(string groupGuid, Service forService)
        {
            GroupPolicyRelation result = null;

            switch (forService)
            {
                case Service.PatchManagement:
                    result = GetPatchManagementRelationForGroup(groupGuid);
                    break;
                case Service.AntiVirus:
                    result = GetAntivirusRelationForGroup(groupGuid);
                    break;
                case Service.AssetTracking:
                    result = GetAssetTrackingRelationForGroup(groupGuid);
                    break;
                case Service.EndPointControl:
                    result = GetEndPointControlRelationForGroup(groupGuid);
                    break;
                // Services other than these four are logged and give null.
                default:
                    Logger.Warn("Service {0} not yet implemented", CAT, forService.ToString());
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the effective policies of type T for each group
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, T[]> GetEffectivePolicies<T>() where T : Policy
        {
            Dictionary<string, T[]> policies = new Dictionary<string, T[]>();
            T[] policiesForGroup;

            //not including the Unclassified group
            Group unclGrp = Groups.FirstOrDefault(g => g.Guid.Equals(Group.UNCLASSIFIED_GRP_GUID));
            IEnumerable<Group> subgroups = (unclGrp != null) ? Groups.Except(new Group[] { unclGrp }) : Groups;

            foreach (Group subgroup in subgroups)
            {
                // Unlike GetEffectiveRelationForGroup, this walk returns the ancestor's relation
                // with its own Enabled flag and stops at a group that is missing from Groups,
                // returning that group's own inherited relation.
                GroupPolicyRelation relation = GetEffectiveRelation(subgroup.Guid, Policy.ToService(typeof(T)));
                // Groups whose walk ends without a relation are left out of the result.
                if (relation != null)
                {
                    // Cast throws InvalidCastException if the relation holds a policy that is not
                    // a T; a relation without a Policies list gives an empty array.
                    policiesForGroup = (relation.Policies == null) ? new T[0] : relation.Policies.Cast<T>().ToArray();
                    // Add throws if two groups in Groups share a GUID.
                    policies.Add(subgroup.Guid, policiesForGroup);
                }
            }

            return policies;
        }

        private GroupPolicyRelation GetEffectiveRelation(string groupGuid, Service forService)
        {
            // Returns null as soon as a group along the chain has no relation for the service,
            // without logging, and a cycle in ParentGuid recurses until the stack overflows.
            GroupPolicyRelation relation = FindGroupPolicyRelation(groupGuid, forService);

            if (relation != null && relation.Inherited)
            {
                Group grp = Groups.FirstOrDefault(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
                if (grp != null)
                {
                    return GetEffectiveRelation(grp.ParentGuid, forService);
                }
            }
            return relation;
        }

    #endregion public methods
}
}
