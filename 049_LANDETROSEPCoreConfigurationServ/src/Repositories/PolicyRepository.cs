/*
 * Loads and saves group-policy relations, groups and policies through a single Entity Framework
 * context, for four services: patch management, antivirus, asset tracking and endpoint control.
 * Reads go through GetFullPolicies and GetFullRelationsForGroup, which load each policy type's
 * nested collections so callers get whole object graphs; the public lookups then match those in
 * memory by case-insensitive GUID. Writes match incoming objects to tracked records by GUID or Id,
 * copy scalar values, pass each nested collection to the context's navigation-update helpers, and
 * call SaveChanges unless the caller has deferred the commit. Dispose releases the context.
 */
using LANDETRO.Common.Utilities;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Repositories
{
    /// <summary>
    /// One instance owns one context, so entities loaded by one method stay tracked and are reused
    /// by later calls on the same instance.
    /// </summary>
    public class PolicyRepository : IPolicyRepository, IDisposable
    {
        /// <summary>
        /// Every query and every change goes through this context. The Load calls in
        /// GetFullPolicies depend on that: their results reach the policies only because the
        /// context links entities it already tracks.
        /// </summary>
        private CsDbContext context;

        /// <summary>
        /// Category string passed with every Logger call in this class.
        /// </summary>
        private const string CAT = "ConfigurationDal";

        /// <summary>
        /// The given context is disposed by Dispose as well, so the caller must not keep using it
        /// after disposing the repository.
        /// </summary>
        public PolicyRepository(CsDbContext ctx)
        {
            context = ctx;
        }

        /// <summary>
        /// Builds and owns a new context for the given connection string.
        /// </summary>
        public PolicyRepository(string connectionString)
        {
            context = new CsDbContext(connectionString);
        }

        #region IPolicyRepository implementation (easy)

        /// <summary>
        /// Inserts one relation and commits at once. A null relation is only logged and returns
        /// without throwing. relation.Group must be set, because its Guid is read for the lookup.
        /// </summary>
        public void AddRelation(GroupPolicyRelation relation)
        {
            Logger.Info("AddRelation: Adding group-policy relation", CAT);

            if (relation == null)
            {
                Logger.Warn("AddRelation: relation cannot be null", CAT);
                return;
            }

            // If the group exists in the database, we should attach it rather than create a new one
            if (context.Groups.FirstOrDefault(g => relation.Group.Guid.Equals(g.Guid)) != null)
            {
                // With the group marked Unchanged, the Add below inserts only the relation row and
                // points it at the stored group row.
                context.ChangeEntryState(relation.Group, System.Data.Entity.EntityState.Unchanged);
            }

            context.GroupPolicyRelations.Add(relation);
            context.SaveChanges();
        }

        /// <summary>
        /// Inserts all relations and commits them with a single SaveChanges call. A null sequence
        /// is only logged.
        /// </summary>
        public void AddRelations(IEnumerable<GroupPolicyRelation> relations)
        {
            Logger.Info("AddRelations: Adding multiple group-policy relations", CAT);

            if (relations == null)
            {
                Logger.Warn("AddRelations: relations cannot be null", CAT);
                return;
            }

            // The sequence is enumerated here and again by AddRange. The Group and GroupId changes
            // therefore reach AddRange only when both passes yield the same objects, as a list or
            // array does.
            foreach (var relation in relations)
            {
                // If the group exists in the database, we should update it rather than create a new one
                Group existing;
                if ((existing = context.Groups.FirstOrDefault(g => relation.Group.Guid.Equals(g.Guid))) != null)
                {
                    relation.Group = null; // HACK: we try to make SaveChanges skip serializing the nested Group
                    relation.GroupId = existing.Id; // Set the correct Group Id, since Include() is buggy
                }
            }

            context.GroupPolicyRelations.AddRange(relations);
            context.SaveChanges();
        }

        /// <summary>
        /// Tries the services in the enum's declared order and loads the full policies of each
        /// until one has a GUID matching without regard to case. For example, a GUID that belongs
        /// to an endpoint-control policy loads all patch-management, antivirus and asset-tracking
        /// policies first. Null or empty input returns null, and so does a GUID found in no
        /// service.
        /// </summary>
        public Policy FindPolicyByGuid(string policyGuid)
        {
            Logger.Info("FindPolicyByGuid: Looking for policy with GUID [{0}]", CAT, policyGuid);

            if (string.IsNullOrEmpty(policyGuid))
            {
                Logger.Warn("FindPolicyByGuid: policyGuid must not be null or empty", CAT);
                return null;
            }

            Policy result = null;
            foreach (var service in Enum.GetValues(typeof(Service)).Cast<Service>())
            {
                result = GetFullPolicies(service).FirstOrDefault(p => policyGuid.Equals(p.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (result != null) break;
            }

            return result;
        }

        /// <summary>
        /// Loads every relation with its full graph and then filters in memory, so the cost grows
        /// with the total number of relations rather than with the one requested. Null or empty
        /// input returns null.
        /// </summary>
        public GroupPolicyRelation FindRelationByGuid(string relationGuid)
        {
            Logger.Info("FindRelationByGuid: Looking for group-policy relation with GUID [{0}]", CAT, relationGuid);

            if (string.IsNullOrEmpty(relationGuid))
            {
                Logger.Warn("FindRelationByGuid: relationGuid must not be null or empty", CAT);
                return null;
            }

            // We need deep retrieval here
            return GetFullRelations().FirstOrDefault(r => relationGuid.Equals(r.Guid, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Joins the four services' results in a fixed order: patch management, antivirus, asset
        /// tracking, endpoint control. Each part is a lazy iterator, so no query runs here. The
        /// queries run when the result is enumerated, and they run again on each enumeration.
        /// </summary>
        public IEnumerable<Policy> FindPoliciesForGroup(string groupGuid, bool retrieveInherited)
        {
            Logger.Info("FindPoliciesForGroup: Retrieving policies for group with GUID [{0}]{1}", CAT, groupGuid, retrieveInherited ? " - also retrieving inherited policies" : string.Empty);

            // We need deep retrieval here
            var pml = this.FindPatchManagementPoliciesForGroup(groupGuid, retrieveInherited);
            var avp = this.FindAntivirusPoliciesForGroup(groupGuid, retrieveInherited);
            var atp = this.FindAssetTrackingPoliciesForGroup(groupGuid, retrieveInherited);
            var ecpp = this.FindEndPointControlPoliciesForGroup(groupGuid, retrieveInherited);

            // Concat is lazy too, so enumerating the result walks each service's iterator in turn.
            return pml.Concat(avp).Concat(atp).Concat(ecpp);
        }

        /// <summary>
        /// This and the three methods below fix the service and defer to the private iterator.
        /// </summary>
        public IEnumerable<Policy> FindPatchManagementPoliciesForGroup(string groupGuid, bool retrieveInherited)
        {
            return this.FindPoliciesForGroup(groupGuid, retrieveInherited, Service.PatchManagement);
        }

        public IEnumerable<Policy> FindAntivirusPoliciesForGroup(string groupGuid, bool retrieveInherited)
        {
            return this.FindPoliciesForGroup(groupGuid, retrieveInherited, Service.AntiVirus);
        }


        public IEnumerable<Policy> FindAssetTrackingPoliciesForGroup(string groupGuid, bool retrieveInherited)
        {
            return this.FindPoliciesForGroup(groupGuid, retrieveInherited, Service.AssetTracking);
        }

        public IEnumerable<Policy> FindEndPointControlPoliciesForGroup(string groupGuid, bool retrieveInherited)
        {
            return this.FindPoliciesForGroup(groupGuid, retrieveInherited, Service.EndPointControl);
        }

        /// <summary>
        /// Runs as an iterator, so its log line and queries run only when the caller enumerates it.
        /// It reads the group's relation for the service. When inherited policies are requested and
        /// the relation is marked inherited, it switches to the parent group and always asks for
        /// inherited policies there, climbing until it reaches a relation that is not inherited.
        /// For example, if C inherits from B, B inherits from A, and A lists P1 and P2, asking for
        /// C yields P1 and P2. With retrieveInherited false it yields the group's own listed
        /// policies even when the relation is marked inherited.
        /// </summary>
        private IEnumerable<Policy> FindPoliciesForGroup(string groupGuid, bool retrieveInherited, Service forService)
        {
            Logger.Info("FindPoliciesForGroup: Retrieving patch management policies for group with GUID [{0}]{1}", CAT, groupGuid, retrieveInherited ? " - also retrieving inherited policies" : string.Empty);

            // We need deep retrieval here
            var relation = context.FindGroupPolicyRelation(groupGuid, forService);
            // A group without a relation for this service yields an empty sequence, not null.
            if (relation == null) // If no relation exists, return nothing
            {
                yield break;
            }

            // Both conditions must hold before the parent chain is followed.
            if(retrieveInherited && relation.Inherited)
            {
                // The group is needed only to read its ParentGuid.
                var group = context.Groups.FirstOrDefault(g => g.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
                if(group == null)
                {
                    Logger.Warn("FindPoliciesForGroup: Group with GUID [{0}] was not found", CAT, groupGuid);
                    yield break;
                }

                var parentGroup = context.Groups.FirstOrDefault(g => g.Guid.Equals(group.ParentGuid, StringComparison.InvariantCultureIgnoreCase));
                // A top-level group, whose ParentGuid matches no group, ends the walk with a
                // warning and no policies.
                if (parentGroup == null)
                {
                    Logger.Warn("FindPoliciesForGroup: Parent for group with GUID [{0}] was not found", CAT, groupGuid);
                    yield break;
                }

                // The parent's policies are passed through unchanged, so an inheriting group
                // yields exactly what its nearest non-inheriting ancestor holds.
                foreach (var policy in this.FindPoliciesForGroup(parentGroup.Guid, true, forService))
                {
                    yield return policy;
                }
            }
            else
            {
                // Get all policies of the service to get full info from them
                var policies = this.GetFullPolicies(forService);

                // Piggyback on the existing relation (which obiviously does not contain the full info in the policies)
                foreach (var policy in relation.Policies)
                {
                    // Replaces each policy listed on the relation with the fully loaded instance
                    // that has the same GUID. First throws InvalidOperationException when the
                    // relation lists a GUID that is not among this service's full policies.
                    yield return policies.First(pmp => pmp.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase));
                }
            }
        }

        /// <summary>
        /// Loads all four services in full, in the same order as FindPoliciesForGroup. Three of the
        /// parts are already lists. The asset-tracking part is a query that runs when the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<Policy> GetAllPolicies()
        {
            Logger.Info("GetAllPolicies: Retrieving all policies from the database", CAT);

            var patchManagementPolicies = this.GetFullPolicies(Service.PatchManagement);
            var antiVirusPolicies = this.GetFullPolicies(Service.AntiVirus);
            var assetTrackingPolicies = this.GetFullPolicies(Service.AssetTracking);
            var endPointControlPolicies = this.GetFullPolicies(Service.EndPointControl);

            return patchManagementPolicies.Concat(antiVirusPolicies).Concat(assetTrackingPolicies).Concat(endPointControlPolicies);
        }

        /// <summary>
        /// Returns a materialized list in which every relation carries its group and its full
        /// policy graphs.
        /// </summary>
        public IEnumerable<GroupPolicyRelation> GetAllRelations()
        {
            Logger.Info("GetAllRelations: Retrieving all relations from the database", CAT);

            return this.GetFullRelations();
        }

        /// <summary>
        /// Returns a query with each group's PatchApprovals included. It runs only when the caller
        /// enumerates it, so this must happen before the repository is disposed.
        /// </summary>
        public IEnumerable<Group> GetAllGroups()
        {
            Logger.Info("GetAllGroups: Retrieving all groups from the database", CAT);

            return context.Groups.Include(g => g.PatchApprovals);
        }

        /// <summary>
        /// Loads all relations in full first, so the matching stored relation and its policies are
        /// tracked before values are copied into them. With commit false, saving is left to the
        /// caller.
        /// </summary>
        public void UpdateRelation(GroupPolicyRelation relation, bool commit = true)
        {
            var allRelations = this.GetAllRelations().ToList();
            this.UpdateRelationInternal(relation, allRelations, commit);
        }

        /// <summary>
        /// Matches the incoming relation to a loaded one by case-insensitive GUID. SingleOrDefault
        /// throws if two loaded relations share a GUID. On a match, it takes over the stored Id,
        /// points the relation at the tracked group, copies scalar values, drops policies no longer
        /// listed, adds new ones and updates every listed policy without committing. Each dropped
        /// policy goes through RemovePolicy, which saves immediately, so those deletions are
        /// committed even when commit is false. If nothing matches, it only logs a warning.
        /// </summary>
        private void UpdateRelationInternal(GroupPolicyRelation relation, List<GroupPolicyRelation> relations, bool commit = true)
        {
            Logger.Info("UpdateRelation: Updating group-policy relation with GUID [{0}]", CAT, relation.Guid);

            // The search runs over the preloaded list, not a new query, so UpdateManyRelations can
            // share one load across many relations.
            var existing = relations.SingleOrDefault(r => r.Guid.Equals(relation.Guid, StringComparison.InvariantCultureIgnoreCase));
            if (existing != null)
            {
                // Take over the Id of the existing record
                relation.Id = existing.Id;

                // The relation's group must already be stored; group.Id is read without a null
                // check.
                var group = context.Groups.SingleOrDefault(g => g.Guid.Equals(relation.Group.Guid, StringComparison.InvariantCultureIgnoreCase));
                relation.GroupId = group.Id;
                relation.Group = group;

                // Copy the scalar properties of the update into the DB record
                context.Entry(existing).CurrentValues.SetValues(relation);

                // REMARK: we should use 'UpdateComplexNavigationProperty' here rather than the approach below, but it does'nt work :-(
                // HACK: update the properties by hand
                // Because of some Entity Framekork bug we must establish the relationship between the policies in 
                // the relation and the relation itself. One cannot work without the other :-(
                existing.Policies.Where(p => !relation.Policies.Contains(p)).ToList().ForEach(p => RemovePolicy(p));

                // Add new policies
                existing.Policies.AddRange(relation.Policies.Where(p => !existing.Policies.Contains(p)));

                // Update each policy individually
                foreach(var policy in relation.Policies)
                {
                    // Each policy is added when its GUID is unknown and updated in place
                    // otherwise. Committing is left to the line below.
                    UpdatePolicy(policy, false);
                }
                // With commit false, every change made above except the RemovePolicy deletions
                // stays pending on the context.
                if(commit) context.SaveChanges();
            }
            else
            {
                // An unknown relation is logged and left unchanged. It is not inserted.
                Logger.Warn("UpdateRelation: Relation with GUID [{0}] not found in database", CAT, relation.Guid.ToString());
            }
        }

        /// <summary>
        /// Loads every relation once and shares that list across all updates. Each inner call uses
        /// the default commit of true, so every relation is saved as it is processed, and one more
        /// SaveChanges follows the loop.
        /// </summary>
        public void UpdateManyRelations(IEnumerable<GroupPolicyRelation> relations)
        {
            Logger.Info("UpdateManyRelations: Updating multiple group-policy relations", CAT);

            var allRelations = this.GetAllRelations().ToList();
            foreach (var relation in relations)
            {
                UpdateRelationInternal(relation, allRelations);
            }

            context.SaveChanges();
        }

        /// <summary>
        /// Looks up the stored policy by case-insensitive GUID. If none exists, the whole incoming
        /// graph is added. Otherwise the root's navigation properties are updated first, then a
        /// helper runs for each policy type that both the stored and the incoming object share.
        /// When commit is false, nothing is saved here.
        /// </summary>
        public void UpdatePolicy(Policy policy, bool commit)
        {
            Logger.Info("UpdatePolicy : Updating policy with GUID [{0}]{1}", CAT, policy.Guid, commit ? string.Empty : " - leaving database commit up to the caller");

            var existing = context.Policies.FirstOrDefault(p => p.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase));

            // Each as cast yields null when the object is not of that type, so only branches whose
            // types match both objects run. An object that matches several of these types runs
            // each matching branch in the order below.
            SchedulablePolicy schedUpdated = policy as SchedulablePolicy;
            SchedulablePolicy schedExisting = existing as SchedulablePolicy;
            PatchManagementPolicy pmpUpdated = policy as PatchManagementPolicy;
            PatchManagementPolicy pmpExisting = existing as PatchManagementPolicy;
            AntivirusPolicy avpUpdated = policy as AntivirusPolicy;
            AntivirusPolicy avpExisting = existing as AntivirusPolicy;
            AssetTrackingPolicy atpUpdated = policy as AssetTrackingPolicy;
            AssetTrackingPolicy atpExisting = existing as AssetTrackingPolicy;
            EndPointControlProtectionPolicy eppUpdated = policy as EndPointControlProtectionPolicy;
            EndPointControlProtectionPolicy eppExisting = existing as EndPointControlProtectionPolicy;

            // A new policy is added with all of its nested objects in one Add.
            if (existing == null) // If the policy does not exit, do a simple Add
            {
                context.Policies.Add(policy);
            }
            else
            {
                // Navigation properties must be updated using different methods
                context.UpdateNavigationProperty(existing, policy);

                // Updated the shared properties of Schedulable Policy children
                if (schedUpdated != null && schedExisting != null)
                {
                    // Only the schedule is shared by schedulable policies, so this runs before the
                    // type-specific updates below.
                    this.UpdateSchedulablePolicy(schedExisting, schedUpdated);
                }

                if (pmpUpdated != null && pmpExisting != null)
                {
                    this.UpdatePatchManagementPolicy(pmpExisting, pmpUpdated);
                }

                if (avpUpdated != null && avpExisting != null)
                {
                    this.UpdateAntivirusPolicy(avpExisting, avpUpdated);
                }

                if (atpUpdated != null && atpExisting != null)
                {
                    this.UpdateAssetTrackingPolicy(atpExisting, atpUpdated);
                }

                if (eppUpdated != null && eppExisting != null)
                {
                    this.UpdateEndPointProtectionPolicy(eppExisting, eppUpdated);
                }
            }

            // Committing is optional so that UpdateRelation and UpdateManyPolicies can batch many
            // policies into one save.
            if (commit) context.SaveChanges();
        }

        /// <summary>
        /// Updates every policy without committing, then saves them all with one SaveChanges call.
        /// </summary>
        public void UpdateManyPolicies(IEnumerable<Policy> policies)
        {
            foreach (var policy in policies)
            {
                this.UpdatePolicy(policy, false);
            }

            context.SaveChanges();
        }

        #region Policy Type-specific Update

        /// <summary>
        /// Applies the incoming schedule to the stored policy's schedule.
        /// </summary>
        private void UpdateSchedulablePolicy(SchedulablePolicy existing, SchedulablePolicy updated)
        {
            context.UpdateNavigationProperty(existing.Schedule, updated.Schedule);
        }

        /// <summary>
        /// Updates the schedule, both recipient lists and the vendor list. It then updates each
        /// incoming vendor's applications against the stored vendor with the same name, compared
        /// without regard to case. Incoming vendors with no stored match are skipped, and
        /// SingleOrDefault throws if two stored vendors share a name.
        /// </summary>
        private void UpdatePatchManagementPolicy(PatchManagementPolicy existing, PatchManagementPolicy updated)
        {
            context.UpdateNavigationProperty(existing.Schedule, updated.Schedule);
            context.UpdateComplexNavigationProperty(existing.DigestRecipients, updated.DigestRecipients, false);
            context.UpdateComplexNavigationProperty(existing.AlertRecipients, updated.AlertRecipients, false);
            context.UpdateComplexNavigationProperty(existing.VendorApprovals, updated.VendorApprovals, false);

            // A null vendor list on the incoming policy skips the per-vendor step.
            if (updated.VendorApprovals != null)
            {
                foreach (var vendor in updated.VendorApprovals)
                {
                    var existingVendor = existing.VendorApprovals.SingleOrDefault(va => va.Name.Equals(vendor.Name, StringComparison.InvariantCultureIgnoreCase));
                    if (existingVendor != null)
                    {
                        context.UpdateComplexNavigationProperty(existingVendor.Applications, vendor.Applications, false);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the recipient, exclusion and schedule lists, then each schedule entry's own
        /// Schedule, then the threat-detection settings. updated.Schedules must not be null.
        /// </summary>
        private void UpdateAntivirusPolicy(AntivirusPolicy existing, AntivirusPolicy updated)
        {
            context.UpdateComplexNavigationProperty(existing.AlertRecipients, updated.AlertRecipients, false);
            context.UpdateComplexNavigationProperty(existing.CustomExclusionEntries, updated.CustomExclusionEntries, false);
            context.UpdateComplexNavigationProperty(existing.Schedules, updated.Schedules, false);

            // Each incoming schedule entry is paired with a stored one by case-insensitive GUID.
            // First throws if the stored list has no entry with that GUID.
            updated.Schedules.ForEach(s => context.UpdateNavigationProperty(existing.Schedules.First(s2 => s2.Guid.Equals(s.Guid, StringComparison.InvariantCultureIgnoreCase)).Schedule, s.Schedule));

            context.UpdateComplexNavigationProperty(existing.ThreatDetectionSettings, updated.ThreatDetectionSettings, false);
        }

        private void UpdateAssetTrackingPolicy(AssetTrackingPolicy existing, AssetTrackingPolicy updated)
        {
            // The only navigation properties of asset tracking policies are the schedulable policy ones, so do nothing here.
        }

        /// <summary>
        /// Updates the rule list, then the eight lists inside each incoming rule, paired with the
        /// stored rule of the same case-insensitive GUID. First throws when no stored rule has it,
        /// and updated.PolicyRules must not be null.
        /// </summary>
        private void UpdateEndPointProtectionPolicy(EndPointControlProtectionPolicy existing, EndPointControlProtectionPolicy updated)
        {
            context.UpdateComplexNavigationProperty(existing.PolicyRules, updated.PolicyRules, false);
            updated.PolicyRules.ForEach(pr =>
            {
                var existingRule = existing.PolicyRules.First(p => p.Guid.Equals(pr.Guid, StringComparison.InvariantCultureIgnoreCase));
                context.UpdateComplexNavigationProperty(existingRule.PolicyUsers, pr.PolicyUsers, false);
                context.UpdateComplexNavigationProperty(existingRule.PowerUsers, pr.PowerUsers, false);
                context.UpdateComplexNavigationProperty(existingRule.FileTypes, pr.FileTypes, false);
                context.UpdateComplexNavigationProperty(existingRule.ContentTemplates, pr.ContentTemplates, false);
                context.UpdateComplexNavigationProperty(existingRule.BitLockerRestrictedFileTypes, pr.BitLockerRestrictedFileTypes, false);
                context.UpdateComplexNavigationProperty(existingRule.CustomBlacklistedExceptions, pr.CustomBlacklistedExceptions, false);
                context.UpdateComplexNavigationProperty(existingRule.CustomWhitelistedExceptions, pr.CustomWhitelistedExceptions, false);
                context.UpdateComplexNavigationProperty(existingRule.AlertRecipients, pr.AlertRecipients, false);
            });
        }

        #endregion

        /// <summary>
        /// Finds the fully loaded stored copy for each type the policy matches, queues its nested
        /// rows for deletion, then removes the policy and saves once. Schedulable and
        /// patch-management copies are found by GUID; the patch-management comparison is
        /// case-sensitive. Antivirus and endpoint-control copies are found by Id, so the incoming
        /// Id must be set for those. When a policy matches several types, the last matching branch
        /// supplies the copy that is removed.
        /// </summary>
        public void RemovePolicy(Policy policy)
        {
            Logger.Info("RemovePolicy: Removing policy with GUID [{0}]", CAT, policy.Guid);

            Policy existing = null;
            if (policy is SchedulablePolicy)
            {
                var schedPolicy = this.GetFullSchedulablePolicies().FirstOrDefault(p => p.Guid.Equals(policy.Guid, StringComparison.InvariantCultureIgnoreCase));
                if (schedPolicy != null)
                {
                    existing = schedPolicy;

                    // The schedule row is queued for deletion together with the policy.
                    if (schedPolicy.Schedule != null)
                    {
                        context.Schedules.Remove(schedPolicy.Schedule);
                    }
                }
            }

            if (policy is PatchManagementPolicy)
            {
                // Loads every patch-management policy in full, so its recipients and vendors are
                // tracked and can be removed.
                var basePmp = this.GetFullPolicies(Service.PatchManagement).FirstOrDefault(p => p.Guid.Equals(policy.Guid)) as PatchManagementPolicy;
                if (basePmp != null)
                {
                    existing = basePmp;

                    if(basePmp.AlertRecipients != null)
                    {
                        context.Recipients.RemoveRange(basePmp.AlertRecipients);
                    }
                    if (basePmp.DigestRecipients != null)
                    {
                        context.Recipients.RemoveRange(basePmp.DigestRecipients);
                    }
                    if(basePmp.VendorApprovals != null)
                    {
                        // Each vendor's applications are queued along with the vendors themselves,
                        // so no application row is left pointing at a deleted vendor.
                        context.Applications.RemoveRange(basePmp.VendorApprovals.SelectMany(v => v.Applications));
                        context.Vendors.RemoveRange(basePmp.VendorApprovals);
                    }
                }
            }

            if(policy is AntivirusPolicy)
            {
                // This lookup compares Id, not GUID.
                var antivir = this.GetFullPolicies(Service.AntiVirus).FirstOrDefault(p => p.Id == policy.Id) as AntivirusPolicy;
                if (antivir != null)
                {
                    existing = antivir;

                    if (antivir.ThreatDetectionSettings != null)
                    {
                        context.ThreatDetectionSettings.RemoveRange(antivir.ThreatDetectionSettings);
                    }
                    if(antivir.CustomExclusionEntries != null)
                    {
                        context.CustomExclusionEntries.RemoveRange(antivir.CustomExclusionEntries);
                    }
                    if(antivir.AlertRecipients != null)
                    {
                        context.Recipients.RemoveRange(antivir.AlertRecipients);
                    }
                    if(antivir.Schedules != null)
                    {
                        // Both the schedules and the entries that link them to the policy are
                        // queued for deletion.
                        context.Schedules.RemoveRange(antivir.Schedules.Select(avs => avs.Schedule));
                        context.AntivirusSchedules.RemoveRange(antivir.Schedules);
                    }
                }
            }

            if (policy is EndPointControlProtectionPolicy)
            {
                var endpoint = this.GetFullPolicies(Service.EndPointControl).FirstOrDefault(p => p.Id == policy.Id) as EndPointControlProtectionPolicy;
                if(endpoint != null)
                {
                    existing = endpoint;

                    // All eight lists of every rule are queued for deletion before the rules
                    // themselves.
                    endpoint.PolicyRules.ForEach(pr =>
                    {
                        context.ADUsers.RemoveRange(pr.PolicyUsers);
                        context.ADUsers.RemoveRange(pr.PowerUsers);
                        context.FileTypes.RemoveRange(pr.FileTypes);
                        context.ContentTemplates.RemoveRange(pr.ContentTemplates);
                        context.FileTypes.RemoveRange(pr.BitLockerRestrictedFileTypes);
                        context.DeviceExceptions.RemoveRange(pr.CustomBlacklistedExceptions);
                        context.DeviceExceptions.RemoveRange(pr.CustomWhitelistedExceptions);
                        context.Recipients.RemoveRange(pr.AlertRecipients);
                    });

                    if(endpoint.PolicyRules != null)
                    {
                        context.EndPointControlPolicyRules.RemoveRange(endpoint.PolicyRules);
                    }
                }
            }

            if (existing != null)
            {
                // The deletions queued above and the policy itself are committed in this one
                // SaveChanges call.
                context.Policies.Remove(existing);
                context.SaveChanges();
            }
            else
            {
                // If no branch found a stored copy, nothing is deleted or saved.
                Logger.Warn("RemovePolicy: Policy with Id {0} not found in database", CAT, policy.Id.ToString());
            }
        }

        #endregion

        #region Implementation-specific methods

        /// <summary>
        /// Retrieves all policies of the given service from the database, including any nested objects
        /// </summary>
        public virtual IEnumerable<Policy> GetFullPolicies(Service forService)
        {
            // Patch-management, antivirus and endpoint-control results are lists, so their queries
            // run now. The asset-tracking result is an unrun query with no includes. Any other
            // value returns an empty sequence. The method is virtual, so a subclass can replace
            // the loading.
            switch (forService)
            {
                case Service.PatchManagement:
                    // One query with nested includes fills the schedule, both recipient lists, and
                    // every vendor with its applications.
                    return context.Policies.OfType<PatchManagementPolicy>()
                                            .Include(pmp => pmp.Schedule)
                                            .Include(pmp => pmp.DigestRecipients)
                                            .Include(pmp => pmp.AlertRecipients)
                                            .Include(pmp => pmp.VendorApprovals.Select(va => va.Applications)).ToList();
                case Service.AntiVirus:
                    // One list a query: joined in one query (UNION ALL), the MySQL provider returns the
                    // lists' typed columns as text. The context joins the lists to the policies it holds.
                    var antivirusPolicies = context.Policies.OfType<AntivirusPolicy>();
                    antivirusPolicies.Include(avp => avp.AlertRecipients).Load();
                    antivirusPolicies.Include(avp => avp.CustomExclusionEntries).Load();
                    antivirusPolicies.Include(avp => avp.Schedules.Select(s => s.Schedule)).Load();
                    // The final query returns the same tracked policy instances, now with all four
                    // lists filled.
                    return antivirusPolicies.Include(avp => avp.ThreatDetectionSettings).ToList();
                case Service.AssetTracking:
                    // Returned as a query, so it runs each time the caller enumerates it.
                    return context.Policies.OfType<AssetTrackingPolicy>();
                case Service.EndPointControl:
                    // The rules' lists are loaded first, from the rules themselves: the MySQL provider can't
                    // translate them as nested includes of the policies. The context then joins the rules
                    // it already holds to the policies.
                    context.EndPointControlPolicyRules
                                            .Include(r => r.PolicyUsers)
                                            .Include(r => r.PowerUsers)
                                            .Include(r => r.FileTypes)
                                            .Include(r => r.ContentTemplates)
                                            .Include(r => r.BitLockerRestrictedFileTypes)
                                            .Include(r => r.CustomBlacklistedExceptions)
                                            .Include(r => r.CustomWhitelistedExceptions)
                                            .Include(r => r.AlertRecipients).Load();
                    // The rules returned here are the instances already loaded above, so each one
                    // carries its eight lists.
                    return context.Policies.OfType<EndPointControlProtectionPolicy>()
                                            .Include(ecp => ecp.PolicyRules).ToList();
                default:
                    return Enumerable.Empty<Policy>();
            }
        }

        /// <summary>
        /// Retrieves all schedulable policies from the database
        /// </summary>
        public virtual IEnumerable<SchedulablePolicy> GetFullSchedulablePolicies()
        {
            // Returns a query with Schedule included. It runs when the caller enumerates it.
            return context.Policies.OfType<SchedulablePolicy>().Include(p => p.Schedule);
        }

        /// <summary>
        /// Retrieves all group-policy relations for the given group from the database, including any nested objects.
        /// </summary>
        public virtual List<GroupPolicyRelation> GetFullRelationsForGroup(string groupGuid)
        {
            // Loads every relation with its group, then filters in memory by case-insensitive
            // group GUID; a null or empty GUID keeps all of them. It then loads each policy's
            // nested collections explicitly, which costs one query per collection. For example,
            // one relation holding one endpoint-control policy with two rules costs 1 + 1 + 2 × 8
            // = 18 queries after the first one.
            IEnumerable<GroupPolicyRelation> allRelations;
            if (string.IsNullOrEmpty(groupGuid))
            {
                allRelations = context.GroupPolicyRelations.Include(r => r.Group).ToList();
            }
            else
            {
                // ToList runs before Where, so the GUID filter runs in memory over every relation
                // rather than in the database.
                allRelations = context.GroupPolicyRelations.Include(r => r.Group).ToList().Where(r => r.Group.Guid.Equals(groupGuid, StringComparison.InvariantCultureIgnoreCase));
            }
            foreach (var relation in allRelations)
            {
                // A relation's policies must be loaded before its type-specific loops can find
                // anything.
                context.Entry(relation).Collection(r => r.Policies).Load();

                // Patch Management
                foreach (var pmp in relation.Policies.OfType<PatchManagementPolicy>())
                {
                    var pmpEntry = context.Entry(pmp);

                    pmpEntry.Reference(p => p.Schedule).Load();

                    pmpEntry.Collection(p => p.AlertRecipients).Load();
                    pmpEntry.Collection(p => p.DigestRecipients).Load();

                    pmpEntry.Collection(p => p.VendorApprovals).Load();
                    // Each vendor's applications need their own query after the vendor list is
                    // loaded.
                    foreach (var vendor in pmp.VendorApprovals)
                    {
                        context.Entry(vendor).Collection(v => v.Applications).Load();
                    }
                }

                // Antivirus
                foreach (var avp in relation.Policies.OfType<AntivirusPolicy>())
                {
                    var avpEntry = context.Entry(avp);

                    avpEntry.Collection(p => p.AlertRecipients).Load();
                    avpEntry.Collection(p => p.CustomExclusionEntries).Load();
                    avpEntry.Collection(p => p.Schedules).Load();
                    // Each schedule entry's Schedule is loaded separately, after the entries
                    // themselves.
                    foreach (var schedule in avp.Schedules)
                    {
                        context.Entry(schedule).Reference(s => s.Schedule).Load();
                    }

                    avpEntry.Collection(p => p.ThreatDetectionSettings).Load();
                }

                // Asset Tracking
                foreach (var atp in relation.Policies.OfType<AssetTrackingPolicy>())
                {
                    var atpEntry = context.Entry(atp);

                    atpEntry.Reference(p => p.Schedule).Load();
                }

                // End Point Control
                foreach (var ecpp in relation.Policies.OfType<EndPointControlProtectionPolicy>())
                {
                    var ecppEntry = context.Entry(ecpp);

                    ecppEntry.Collection(p => p.PolicyRules).Load();
                    // Every rule costs eight more queries, one for each of its lists.
                    foreach (var rule in ecpp.PolicyRules)
                    {
                        context.Entry(rule).Collection(u => u.PolicyUsers).Load();
                        context.Entry(rule).Collection(u => u.PowerUsers).Load();
                        context.Entry(rule).Collection(u => u.FileTypes).Load();
                        context.Entry(rule).Collection(u => u.ContentTemplates).Load();
                        context.Entry(rule).Collection(u => u.BitLockerRestrictedFileTypes).Load();
                        context.Entry(rule).Collection(u => u.CustomBlacklistedExceptions).Load();
                        context.Entry(rule).Collection(u => u.CustomWhitelistedExceptions).Load();
                        context.Entry(rule).Collection(u => u.AlertRecipients).Load();
                    }
                }
            }

            // ToList turns the filtered sequence into a list of the same loaded instances.
            return allRelations.ToList();
        }

        /// <summary>
        /// The empty string takes the branch in GetFullRelationsForGroup that keeps every relation.
        /// </summary>
        private List<GroupPolicyRelation> GetFullRelations()
        {
            return this.GetFullRelationsForGroup(string.Empty);
        }

        /// <summary>
        /// Leaves the deletion to the context's RemoveEntity helper. When it returns false, the
        /// relation is only logged as not found.
        /// </summary>
        public void RemoveRelation(GroupPolicyRelation relation)
        {
            Logger.Info("RemoveRelation: Removing group-policy relation with GUID [{0}]", CAT, relation.Guid);

            if (!context.RemoveEntity(relation, true))
            {
                Logger.Warn("RemoveRelation: Relation with GUID [{0}] was not found", CAT, relation.Guid);
            }
        }

        #endregion

        #region disposable stuffs

        /// <summary>
        /// The context is disposed only when called from Dispose, not with disposing false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && context != null)
            {
                context.Dispose();
            }
        }

        /// <summary>
        /// Releases the context, including one that was passed into the constructor.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
